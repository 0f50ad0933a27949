using System;
using UnityEngine;

/// <summary>
/// Drawing text into a texture from a font's glyphs. DrawText writes rows from the top of the line
/// downwards, so the texture is turned upright with FlipVertically afterwards.
/// </summary>
public static class Texture2DExtension {

    /// <summary>
    /// Width (pen advance, or the rightmost glyph pixel if further) and height (highest glyph top
    /// to lowest glyph bottom, the baseline included) of the text in pixels; at least 1 by 1.
    /// </summary>
    public static Vector2 GetTextRect(string text, Font font, Texture2D fontTexture, int size) {
        float width, top, bottom;
        Measure(text, font, size, out width, out top, out bottom);
        return new Vector2(Math.Max(1, (int)Math.Ceiling(width)), Math.Max(1, (int)Math.Ceiling(top - bottom)));
    }

    // The pen's run (or the rightmost glyph pixel if further) and the highest glyph top and lowest
    // glyph bottom, the baseline included.
    private static void Measure(string text, Font font, int size, out float width, out float top, out float bottom) {
        width = 0f; top = 0f; bottom = 0f;
        float pen = 0f;
        if (text == null || font == null)
            return;
        foreach (char ch in text) {
            CharacterInfo ci;
            if (!font.GetCharacterInfo(ch, out ci, size))
                continue;
            float minX, maxX, minY, maxY;
            GetQuad(ci, out minX, out maxX, out minY, out maxY);
            if (maxX > minX && maxY > minY) {
                width = Math.Max(width, pen + maxX);
                top = Math.Max(top, maxY);
                bottom = Math.Min(bottom, minY);
            }
            pen += ci.width;
            width = Math.Max(width, pen);
        }
    }

    /// <summary>
    /// Sets the w by h pixels from the bottom-left corner to the color.
    /// </summary>
    public static void FloodFillArea(this Texture2D texture, int w, int h, Color color) {
        int width = Math.Min(w, texture.width);
        int height = Math.Min(h, texture.height);
        for (int y = 0; y < height; y++) {
            for (int x = 0; x < width; x++)
                texture.SetPixel(x, y, color);
        }
    }

    /// <summary>
    /// Draws the text with its line's top at row y (rows counted downwards) and the pen starting at
    /// column x. Each glyph's pixels are taken from the font texture through its uv rectangle and
    /// laid over what is there by their alpha.
    /// </summary>
    public static void DrawText(this Texture2D texture, string text, int x, int y, Font font, Texture2D fontTexture, int size) {
        if (text == null || font == null || fontTexture == null)
            return;

        // The line's ascent, as GetTextRect measures it, puts the baseline below row y.
        float width, ascent, descent;
        Measure(text, font, size, out width, out ascent, out descent);
        int baseline = y + (int)Math.Ceiling(ascent);

        float pen = x;
        foreach (char ch in text) {
            CharacterInfo ci;
            if (!font.GetCharacterInfo(ch, out ci, size))
                continue;
            DrawGlyph(texture, ci, pen, baseline, fontTexture);
            pen += ci.width;
        }
    }

    /// <summary>
    /// Reverses the order of the rows.
    /// </summary>
    public static void FlipVertically(this Texture2D texture) {
        int width = texture.width;
        int height = texture.height;
        Color[] pixels = texture.GetPixels();
        Color[] flipped = new Color[pixels.Length];
        for (int row = 0; row < height; row++)
            Array.Copy(pixels, row * width, flipped, (height - 1 - row) * width, width);
        texture.SetPixels(flipped);
    }

    // The glyph quad's extent relative to the pen, y up, whatever the signs of vert's size.
    private static void GetQuad(CharacterInfo ci, out float minX, out float maxX, out float minY, out float maxY) {
        minX = Math.Min(ci.vert.x, ci.vert.x + ci.vert.width);
        maxX = Math.Max(ci.vert.x, ci.vert.x + ci.vert.width);
        minY = Math.Min(ci.vert.y, ci.vert.y + ci.vert.height);
        maxY = Math.Max(ci.vert.y, ci.vert.y + ci.vert.height);
    }

    private static void DrawGlyph(Texture2D texture, CharacterInfo ci, float penX, int baseline, Texture2D fontTexture) {
        float minX, maxX, minY, maxY;
        GetQuad(ci, out minX, out maxX, out minY, out maxY);
        int left = (int)Math.Round(minX);
        int bottom = (int)Math.Round(minY);
        int w = (int)Math.Round(maxX - minX);
        int h = (int)Math.Round(maxY - minY);
        if (w <= 0 || h <= 0 || ci.vert.width == 0f || ci.vert.height == 0f)
            return;

        int penColumn = (int)Math.Round(penX);
        for (int j = 0; j < h; j++) {
            // Row j of the glyph counts up from its bottom; its centre in glyph space (y up).
            float gy = bottom + j + 0.5f;
            int destY = baseline - (bottom + j) - 1;
            if (destY < 0 || destY >= texture.height)
                continue;
            for (int i = 0; i < w; i++) {
                float gx = left + i + 0.5f;
                int destX = penColumn + left + i;
                if (destX < 0 || destX >= texture.width)
                    continue;

                // The quad's corner (vert.x, vert.y) is the uv corner (uv.x, uv.y), and so on
                // linearly across it.
                float u = ci.uv.x + (gx - ci.vert.x) / ci.vert.width * ci.uv.width;
                float v = ci.uv.y + (gy - ci.vert.y) / ci.vert.height * ci.uv.height;
                int srcX = Math.Clamp((int)Math.Floor(u * fontTexture.width), 0, fontTexture.width - 1);
                int srcY = Math.Clamp((int)Math.Floor(v * fontTexture.height), 0, fontTexture.height - 1);

                Color src = fontTexture.GetPixel(srcX, srcY);
                if (src.a <= 0f)
                    continue;
                texture.SetPixel(destX, destY, Over(src, texture.GetPixel(destX, destY)));
            }
        }
    }

    // src laid over dst by src's alpha.
    private static Color Over(Color src, Color dst) {
        float a = src.a + dst.a * (1f - src.a);
        if (a <= 0f)
            return new Color(0f, 0f, 0f, 0f);
        float k = dst.a * (1f - src.a);
        return new Color((src.r * src.a + dst.r * k) / a, (src.g * src.a + dst.g * k) / a, (src.b * src.a + dst.b * k) / a, a);
    }
}
