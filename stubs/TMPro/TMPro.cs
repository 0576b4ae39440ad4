// Stand-in for TextMeshPro (not the real package): text components that keep the text they are given, nothing drawn.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [Serializable]
    public struct VertexGradient
    {
        public Color topLeft, topRight, bottomLeft, bottomRight;
        public VertexGradient(Color color) { topLeft = topRight = bottomLeft = bottomRight = color; }
        public VertexGradient(Color color0, Color color1, Color color2, Color color3) { topLeft = color0; topRight = color1; bottomLeft = color2; bottomRight = color3; }
    }

    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        public Material fontSharedMaterial;
        public bool enableVertexGradient;
        public VertexGradient colorGradient = new VertexGradient(Color.white);

        public string text { get { return m_text; } set { m_text = value ?? ""; } }
        /// <summary>
        /// Unlike TextMeshPro, where this property gives the object its own copy of the shared
        /// material, this returns the shared material itself. If none is set, it first creates one
        /// with no shader.
        /// </summary>
        public Material fontMaterial
        {
            get { if (fontSharedMaterial == null) fontSharedMaterial = new Material((Shader)null); return fontSharedMaterial; }
            set { fontSharedMaterial = value; }
        }
        public Material materialForRendering { get { return fontMaterial; } }

        public void SetText(string text) { this.text = text; }
        public void SetText(string text, float arg0) { this.text = Format(text, arg0, 0, 0); }
        public void SetText(string text, float arg0, float arg1) { this.text = Format(text, arg0, arg1, 0); }

        // As TextMeshPro: "{n}" is argument n rounded to a whole number, "{n:d}" is it with d decimals.
        static string Format(string text, float a0, float a1, float a2)
        {
            if (text == null) return "";
            float[] args = { a0, a1, a2 };
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                int close = text[i] == '{' ? text.IndexOf('}', i) : -1;
                int index = close > i + 1 ? text[i + 1] - '0' : -1;
                if (index < 0 || index > 2) { sb.Append(text[i]); continue; }
                int precision = close > i + 3 && text[i + 2] == ':' ? Math.Max(0, Math.Min(9, text[i + 3] - '0')) : 0;
                double v = Math.Round((double)args[index], precision, MidpointRounding.AwayFromZero);
                sb.Append(v.ToString("F" + precision, CultureInfo.InvariantCulture));
                i = close;
            }
            return sb.ToString();
        }
    }

    public class TextMeshPro : TMP_Text { }
    public class TextMeshProUGUI : TMP_Text { }
}
