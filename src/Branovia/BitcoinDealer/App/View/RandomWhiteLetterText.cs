/*
 * Localized text that marks letters in longer words white with rich-text color tags before
 * display. It rebuilds the string word by word and appends a space after each word, including the
 * last.
 */
namespace Branovia.BitcoinDealer.App.View
{
	using System;
	using Branovia.BitcoinDealer.Library.View;
	using System.Text;
	using UnityEngine;

	public class RandomWhiteLetterText : LocalizedText
	{
		protected override void ApplyText(string text)
		{
			var sb = new StringBuilder();
			var words = text.Split(' ');
			foreach (var w in words) {
				// Words of nine or more letters get two white letters, at index wl1 in 2–4 and wl2
				// in wl1+1–6; for "wonderful" with 3 and 5 the output is "won", white "d", "e",
				// white "r", "ful".
				if (w.Length >= 9) {
					var wl1 = UnityEngine.Random.Range(2, 5);
					sb.Append(w.Substring(0, wl1));
					sb.Append("<color=#FFFFFFFF>" + w.Substring(wl1, 1) + "</color>");
					var wl2 = UnityEngine.Random.Range(wl1 + 1, 7);
					sb.Append(w.Substring(wl1 + 1, wl2 - wl1 - 1));
					sb.Append("<color=#FFFFFFFF>" + w.Substring(wl2, 1) + "</color>");
					sb.Append(w.Substring(wl2 + 1, w.Length - wl2 - 1));
					Debug.Log(string.Empty);
				} else if (w.Length >= 4) {
					// Range(1, 2) always gives 1, so words of 4–8 letters get their second letter
					// white.
					var wlr = UnityEngine.Random.Range(1, 2);
					sb.Append(w.Substring(0, wlr));
					sb.Append("<color=#FFFFFFFF>" + w.Substring(wlr, 1) + "</color>");
					sb.Append(w.Substring(wlr + 1, w.Length - wlr - 1));
				} else {
					sb.Append(w);
				}
				sb.Append(" ");
			}
			base.ApplyText(sb.ToString());
		}
	}
}
