/*
 * View helpers: a Color from an 0xRRGGBBAA number, and the width of a Text's content on one line.
 * There is no font renderer, so the width is an estimate: each character half the font size wide.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.Library.Utils
{
    public static class ViewUtils
    {
        public static Color ConvertRgbaHexColor(uint rgba)
        {
            return new Color32((byte) (rgba >> 24), (byte) (rgba >> 16), (byte) (rgba >> 8), (byte) rgba);
        }

        public static float GetOneLineTextWidth(this Text text)
        {
            return text.text.Length * text.fontSize * 0.5f;
        }
    }
}
