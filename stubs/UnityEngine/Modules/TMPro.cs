// Stand-in for TextMesh Pro (TMPro: TMP_Text, TextMeshProUGUI, TextMeshPro, TMP_FontAsset, TMP_TextInfo, TextAlignmentOptions): plain; text holds what the game sets, and sizes and counts are worked out from the text with a simple glyph model (half an em per glyph, a full em for wide CJK glyphs, one em per line).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257,
        Top = 258,
    }

    public class TMP_FontAsset : ScriptableObject
    {
        internal readonly HashSet<char> m_Characters = new HashSet<char>();

        /// <summary>The game's font asset is set up with one fallback slot (Managers.cs replaces entry 0), so a blank asset starts with one empty slot.</summary>
        public List<TMP_FontAsset> fallbackFontAssetTable = new List<TMP_FontAsset> { null };

        /// <summary>Whether this asset's own character table (blank here) holds the character.</summary>
        public bool HasCharacter(char character, bool searchFallbacks = false, bool tryAddCharacter = false)
        {
            if (m_Characters.Contains(character)) return true;
            if (!searchFallbacks) return false;
            foreach (var f in fallbackFontAssetTable)
                if (f != null && f.HasCharacter(character)) return true;
            return false;
        }
    }

    public class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public int characterCount;
        public int lineCount;

        public TMP_TextInfo(TMP_Text textComponent) { this.textComponent = textComponent; }
    }

    /// <summary>Not abstract here, so a blank scene can hold one where the game names this type.</summary>
    public class TMP_Text : Graphic
    {
        private string m_Text = "";
        private bool m_Dirty = true;
        private RectTransform m_Rect;
        private float m_FontSize = 36f;

        public event Action<TMP_TextInfo> OnPreRenderText;

        public virtual string text
        {
            get => m_Text;
            set { m_Text = value ?? ""; m_Dirty = true; }
        }

        public float fontSize { get => m_FontSize; set { m_FontSize = value; m_Dirty = true; } }
        public float fontSizeMax { get; set; } = 72f;
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        public bool enableWordWrapping { get; set; } = true;

        public float alpha
        {
            get => color.a;
            set { var c = color; c.a = value; color = c; }
        }

        public RectTransform rectTransform
        {
            get
            {
                if (transform is RectTransform rt) return rt;
                if (m_Rect == null || m_Rect.m_Owner != transform)
                    m_Rect = new RectTransform { m_Owner = transform, sizeDelta = m_Rect != null ? m_Rect.sizeDelta : Vector2.zero };
                return m_Rect;
            }
        }

        public TMP_TextInfo textInfo => Layout(out _, out _);
        public float preferredWidth { get { Layout(out float w, out _); return w; } }
        public float preferredHeight { get { Layout(out _, out float h); return h; } }

        /// <summary>Regenerates the text now, firing OnPreRenderText.</summary>
        public void ForceMeshUpdate()
        {
            m_Dirty = false;
            OnPreRenderText?.Invoke(textInfo);
        }

        /// <summary>A changed text is regenerated once per frame, after the game's updates, as the renderer would.</summary>
        private void LateUpdate()
        {
            if (m_Dirty) ForceMeshUpdate();
        }

        /// <summary>Plain characters of the text: rich-text tags are not drawn.</summary>
        private string Visible()
        {
            var sb = new StringBuilder(m_Text.Length);
            for (int i = 0; i < m_Text.Length; i++)
            {
                char c = m_Text[i];
                if (c == '<')
                {
                    int end = m_Text.IndexOf('>', i + 1);
                    if (end > i) { i = end; continue; }
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        private static bool IsWide(char c) => c >= '\u2E80';

        private TMP_TextInfo Layout(out float width, out float height)
        {
            string s = Visible();
            float em = m_FontSize;
            float wrap = enableWordWrapping && rectTransform.sizeDelta.x > 0f ? rectTransform.sizeDelta.x : float.PositiveInfinity;
            int lines = 0, chars = 0;
            float maxW = 0f;
            foreach (var raw in s.Split('\n'))
            {
                float lineW = 0f;
                lines++;
                foreach (char c in raw)
                {
                    if (c == '\r') continue;
                    float adv = (IsWide(c) ? 1f : 0.5f) * em;
                    if (lineW + adv > wrap && lineW > 0f)
                    {
                        maxW = Mathf.Max(maxW, lineW);
                        lines++;
                        lineW = 0f;
                    }
                    lineW += adv;
                    chars++;
                }
                maxW = Mathf.Max(maxW, lineW);
            }
            if (s.Length == 0) lines = 0;
            width = maxW;
            height = lines * em;
            return new TMP_TextInfo(this) { characterCount = chars, lineCount = lines };
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
