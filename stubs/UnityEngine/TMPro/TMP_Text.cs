// Stand-in for TextMesh Pro's text: TMP_Text (text, font asset, size, the parsed text info with its
// <link> tags), TextMeshProUGUI, TextMeshPro, TMP_FontAsset and TMP_TextUtilities.FindIntersectingLink.
// Nothing is drawn: the visible characters are taken as laid out on one line, evenly across the
// RectTransform's width, which is where a point is looked up.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>A TextMesh Pro font.</summary>
    public partial class TMP_FontAsset : ScriptableObject
    {
    }

    /// <summary>One link of a text: its ID and the visible characters it covers.</summary>
    public partial struct TMP_LinkInfo
    {
        public int linkTextfirstCharacterIndex;
        public int linkTextLength;
        internal string linkID;

        public string GetLinkID()
        {
            return linkID;
        }
    }

    /// <summary>What the text holds once its rich-text tags are read.</summary>
    public partial class TMP_TextInfo
    {
        public int characterCount;
        public int linkCount;
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];

        private static readonly Regex Tag = new Regex("<(/?)([a-zA-Z]+)(?:=\"?([^\">]*)\"?)?>");

        /// <summary>Counts the visible characters and records each &lt;link=ID&gt;…&lt;/link&gt;.</summary>
        internal static TMP_TextInfo Parse(string text)
        {
            TMP_TextInfo info = new TMP_TextInfo();
            List<TMP_LinkInfo> links = new List<TMP_LinkInfo>();
            int open = -1;
            int last = 0;
            text = text ?? string.Empty;
            foreach (Match match in Tag.Matches(text))
            {
                info.characterCount += match.Index - last;
                last = match.Index + match.Length;
                if (match.Groups[2].Value.ToLowerInvariant() != "link")
                {
                    continue;
                }
                if (match.Groups[1].Value.Length == 0)
                {
                    links.Add(new TMP_LinkInfo { linkID = match.Groups[3].Value, linkTextfirstCharacterIndex = info.characterCount });
                    open = links.Count - 1;
                }
                else if (open >= 0)
                {
                    TMP_LinkInfo link = links[open];
                    link.linkTextLength = info.characterCount - link.linkTextfirstCharacterIndex;
                    links[open] = link;
                    open = -1;
                }
            }
            info.characterCount += text.Length - last;
            info.linkInfo = links.ToArray();
            info.linkCount = links.Count;
            return info;
        }
    }

    /// <summary>Base of the TextMesh Pro texts.</summary>
    public abstract partial class TMP_Text : Graphic
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected float m_fontSize = 36f;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? string.Empty; }
        }

        public TMP_FontAsset font
        {
            get { return m_fontAsset; }
            set { m_fontAsset = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public TMP_TextInfo textInfo
        {
            get { return TMP_TextInfo.Parse(m_text); }
        }
    }

    /// <summary>TextMesh Pro text on a canvas.</summary>
    public partial class TextMeshProUGUI : TMP_Text
    {
    }

    /// <summary>TextMesh Pro text in the 3D world.</summary>
    public partial class TextMeshPro : TMP_Text
    {
    }

    public static partial class TMP_TextUtilities
    {
        /// <summary>
        /// The index of the link under the screen position (seen through camera, none for an
        /// overlay canvas), or -1.
        /// </summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            RectTransform rectTransform = text.rectTransform;
            Vector2 local;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, position, camera, out local)
                || !rectTransform.rect.Contains(local))
            {
                return -1;
            }
            TMP_TextInfo info = text.textInfo;
            if (info.characterCount == 0)
            {
                return -1;
            }
            Rect rect = rectTransform.rect;
            int character = Mathf.Min(info.characterCount - 1, (int)((local.x - rect.xMin) / rect.width * info.characterCount));
            for (int i = 0; i < info.linkCount; i++)
            {
                TMP_LinkInfo link = info.linkInfo[i];
                if (character >= link.linkTextfirstCharacterIndex && character < link.linkTextfirstCharacterIndex + link.linkTextLength)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
