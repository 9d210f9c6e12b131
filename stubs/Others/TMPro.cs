/*
 * Stand-in for TextMeshPro: a component holding its text.
 */
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : Component
    {
        [SerializeField] private string m_text = "";

        public string text { get { return m_text; } set { m_text = value ?? ""; } }
    }
}
