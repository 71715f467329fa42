// Stand-in for TextMesh Pro: text components and input fields as state, <link> tags parsed into
// textInfo, and a plain fixed-grid layout (one cell per visible character) so a point can be
// hit-tested.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public struct TMP_LinkInfo
    {
        public int linkTextfirstCharacterIndex, linkTextLength;
        internal string id;
        public string GetLinkID() { return id; }
    }

    public class TMP_TextInfo
    {
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
    }

    public class TMP_Text : Graphic
    {
        static readonly Regex tag = new Regex("<(/?)([a-zA-Z-]+)(?:=\"?([^\">]*)\"?)?[^>]*>");
        string raw = "";
        TMP_TextInfo info;

        public virtual string text { get { return raw; } set { raw = value ?? ""; info = null; } }
        public float fontSize { get; set; } = 36;
        /// <summary>Puts the number in for {0}, or {0:d} with d decimals.</summary>
        public void SetText(string format, float arg0)
        {
            text = System.Text.RegularExpressions.Regex.Replace(format, @"\{0(?::(\d))?\}", m => arg0.ToString("F" + (m.Groups[1].Success ? m.Groups[1].Value : "0"), System.Globalization.CultureInfo.InvariantCulture));
        }

        internal float CellWidth { get { return fontSize * 0.5f; } }
        internal float LineHeight { get { return fontSize; } }

        public TMP_TextInfo textInfo
        {
            get { return TextInfo; }
        }

        TMP_TextInfo TextInfo
        {
            get
            {
                if (info != null) return info;
                Parse(out List<TMP_LinkInfo> links);
                info = new TMP_TextInfo { linkInfo = links.ToArray() };
                return info;
            }
        }

        /// <summary>The visible characters, with the links found among them.</summary>
        string Parse(out List<TMP_LinkInfo> links)
        {
            links = new List<TMP_LinkInfo>();
            var visible = new StringBuilder();
            int pos = 0;
            TMP_LinkInfo open = default;
            bool inLink = false;
            foreach (Match m in tag.Matches(raw))
            {
                visible.Append(raw, pos, m.Index - pos);
                pos = m.Index + m.Length;
                if (m.Groups[2].Value != "link") continue;
                if (m.Groups[1].Value == "")
                {
                    open = new TMP_LinkInfo { id = m.Groups[3].Value, linkTextfirstCharacterIndex = visible.Length };
                    inLink = true;
                }
                else if (inLink)
                {
                    open.linkTextLength = visible.Length - open.linkTextfirstCharacterIndex;
                    links.Add(open);
                    inLink = false;
                }
            }
            visible.Append(raw, pos, raw.Length - pos);
            return visible.ToString();
        }

        /// <summary>The index of the visible character whose grid cell holds the local point, or -1.
        /// Characters fill rows of the rect from its top left corner; a row ends at the rect's width or at a new line.</summary>
        internal int CharacterAt(Vector2 local)
        {
            Rect r = rectTransform.rect;
            int perLine = Math.Max(1, (int)(r.width / CellWidth));
            string visible = Parse(out _);
            int line = 0, column = 0;
            for (int i = 0; i < visible.Length; i++)
            {
                if (visible[i] == '\n') { line++; column = 0; continue; }
                if (column >= perLine) { line++; column = 0; }
                var cell = new Rect(r.xMin + column * CellWidth, r.yMax - (line + 1) * LineHeight, CellWidth, LineHeight);
                if (cell.Contains(local)) return i;
                column++;
            }
            return -1;
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public static class TMP_TextUtilities
    {
        /// <summary>The index in textInfo.linkInfo of the link under the screen position, or -1.</summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(text.rectTransform, position, camera, out Vector2 local);
            int character = text.CharacterAt(local);
            if (character < 0) return -1;
            TMP_LinkInfo[] links = text.textInfo.linkInfo;
            for (int i = 0; i < links.Length; i++)
                if (character >= links[i].linkTextfirstCharacterIndex && character < links[i].linkTextfirstCharacterIndex + links[i].linkTextLength)
                    return i;
            return -1;
        }
    }
}
