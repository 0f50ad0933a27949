// Stand-in of the Unity engine's GUIText: a text placed by its transform in viewport space, sized from its font size.
using System;
using System.Linq;

namespace UnityEngine
{
    public class GUIText : Behaviour
    {
        public string text = string.Empty;
        public Color color = Color.white;
        public int fontSize;
        public FontStyle fontStyle;
        public Font font;
        public Material material;
        public Vector2 pixelOffset;
        public TextAnchor anchor = TextAnchor.UpperLeft;
        public float lineSpacing = 1;

        /// <summary>Glyphs of the stand-in are 0.6 of the font size wide and lines are the font size high.</summary>
        public Rect GetScreenRect()
        {
            int size = fontSize > 0 ? fontSize : 16;
            var lines = (text ?? string.Empty).Replace("\r", "").Split('\n');
            float width = lines.Max(l => l.Length) * (float)Math.Round(size * 0.6f);
            float height = lines.Length * size * lineSpacing;
            var p = transform.position;
            float x = p.x * Screen.width + pixelOffset.x;
            float y = p.y * Screen.height + pixelOffset.y;
            int column = (int)anchor % 3;
            int row = (int)anchor / 3;
            x -= width * column / 2f;
            y -= height * (2 - row) / 2f;
            return new Rect(x, y, width, height);
        }
    }
}
