// Stand-in of the Unity engine's Texture2D for running the game's scripts off the engine: pixels live in memory, there is no GPU.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        // Row-major, row 0 at the bottom, as the engine addresses pixels.
        private Color32[] pixels;
        private bool readable = true;

        public TextureFormat format { get; private set; }
        public bool mipmap { get; private set; }
        public bool linear { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
        {
            if (width < 0 || height < 0)
                throw new ArgumentException("Texture has out of range width / height");
            this.format = format;
            this.mipmap = mipmap;
            this.linear = linear;
            Allocate(width, height);
        }

        private void Allocate(int w, int h)
        {
            width = w;
            height = h;
            pixels = new Color32[w * h];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = Store(new Color32(0, 0, 0, 0));
        }

        // What the texture's format keeps of a colour.
        private Color32 Store(Color32 c)
        {
            if (format == TextureFormat.RGB24) c.a = 255;
            else if (format == TextureFormat.Alpha8) { c.r = 255; c.g = 255; c.b = 255; }
            return c;
        }

        private void CheckReadable()
        {
            if (!readable)
                throw new InvalidOperationException("Texture '" + name + "' is not readable.");
        }

        private void CheckBlock(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > width || y + blockHeight > height)
                throw new ArgumentException("Texture rectangle is out of bounds (" + x + ", " + y + ", " + blockWidth + ", " + blockHeight + ") in a " + width + "x" + height + " texture");
        }

        private int Address(int v, int size)
        {
            if (wrapMode == TextureWrapMode.Clamp)
                return v < 0 ? 0 : v >= size ? size - 1 : v;
            v %= size;
            return v < 0 ? v + size : v;
        }

        public Color GetPixel(int x, int y) { return GetPixel32(x, y); }

        private Color32 GetPixel32(int x, int y)
        {
            CheckReadable();
            if (width == 0 || height == 0)
                return new Color32(0, 0, 0, 0);
            return pixels[Address(y, height) * width + Address(x, width)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            CheckReadable();
            // Unity wraps or clamps out-of-range coordinates by wrapMode, as GetPixel does here,
            // but this stub silently drops such writes.
            if (x < 0 || y < 0 || x >= width || y >= height)
                return;
            pixels[y * width + x] = Store(color);
        }

        public Color[] GetPixels() { return GetPixels(0, 0, width, height); }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            CheckReadable();
            CheckBlock(x, y, blockWidth, blockHeight);
            Color[] result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    result[j * blockWidth + i] = pixels[(y + j) * width + x + i];
            return result;
        }

        public Color32[] GetPixels32()
        {
            CheckReadable();
            return (Color32[])pixels.Clone();
        }

        public void SetPixels(Color[] colors) { SetPixels(0, 0, width, height, colors); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            SetPixels32(x, y, blockWidth, blockHeight, colors == null ? null : Array.ConvertAll(colors, c => (Color32)c));
        }

        public void SetPixels32(Color32[] colors) { SetPixels32(0, 0, width, height, colors); }

        public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
        {
            CheckReadable();
            CheckBlock(x, y, blockWidth, blockHeight);
            if (colors == null || colors.Length < blockWidth * blockHeight)
                throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    pixels[(y + j) * width + x + i] = Store(colors[j * blockWidth + i]);
        }

        // Uploading to a GPU is not modelled; only the request to make the pixels unreadable is kept.
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
            CheckReadable();
            if (makeNoLongerReadable)
                readable = false;
        }

        // As in the engine, the pixels are not kept (here they become clear).
        public bool Resize(int width, int height)
        {
            if (width < 0 || height < 0)
                return false;
            Allocate(width, height);
            return true;
        }

        // Decodes a PNG (non-interlaced; grayscale, RGB, palette, gray+alpha, RGBA) and takes its size and pixels.
        public bool LoadImage(byte[] data)
        {
            // Unity's LoadImage also decodes JPEG data, into RGB24, but this stub returns false
            // for anything but PNG and leaves the texture as it was.
            int w, h;
            Color32[] px;
            if (!PngDecoder.TryDecode(data, out w, out h, out px))
                return false;
            format = TextureFormat.ARGB32;
            readable = true;
            width = w;
            height = h;
            pixels = px;
            return true;
        }

        private static class PngDecoder
        {
            private static readonly uint[] crcTable = MakeCrcTable();

            private static uint[] MakeCrcTable()
            {
                uint[] t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                return t;
            }

            private static uint Crc(byte[] d, int start, int length)
            {
                uint c = 0xFFFFFFFFu;
                for (int i = start; i < start + length; i++)
                    c = crcTable[(c ^ d[i]) & 0xFF] ^ (c >> 8);
                return c ^ 0xFFFFFFFFu;
            }

            private static uint BE32(byte[] d, int p) { return (uint)(d[p] << 24 | d[p + 1] << 16 | d[p + 2] << 8 | d[p + 3]); }

            public static bool TryDecode(byte[] d, out int w, out int h, out Color32[] px)
            {
                w = h = 0;
                px = null;
                byte[] sig = { 137, 80, 78, 71, 13, 10, 26, 10 };
                if (d == null || d.Length < 8)
                    return false;
                for (int i = 0; i < 8; i++)
                    if (d[i] != sig[i])
                        return false;

                int bitDepth = 0, colorType = -1, interlace = 0;
                bool haveHeader = false, haveEnd = false;
                byte[] plte = null, trns = null;
                MemoryStream idat = new MemoryStream();
                int pos = 8;
                while (pos + 12 <= d.Length)
                {
                    uint len = BE32(d, pos);
                    if (len > (uint)(d.Length - pos - 12))
                        return false;
                    int ds = pos + 8, n = (int)len;
                    if (Crc(d, pos + 4, n + 4) != BE32(d, ds + n))
                        return false;
                    string type = Encoding.ASCII.GetString(d, pos + 4, 4);
                    if (!haveHeader && type != "IHDR")
                        return false;
                    switch (type)
                    {
                        case "IHDR":
                            if (n < 13) return false;
                            long lw = BE32(d, ds), lh = BE32(d, ds + 4);
                            if (lw <= 0 || lh <= 0 || lw > 1 << 15 || lh > 1 << 15) return false;
                            w = (int)lw;
                            h = (int)lh;
                            bitDepth = d[ds + 8];
                            colorType = d[ds + 9];
                            if (d[ds + 10] != 0 || d[ds + 11] != 0) return false;
                            interlace = d[ds + 12];
                            haveHeader = true;
                            break;
                        case "PLTE":
                            plte = new byte[n];
                            Array.Copy(d, ds, plte, 0, n);
                            break;
                        case "tRNS":
                            trns = new byte[n];
                            Array.Copy(d, ds, trns, 0, n);
                            break;
                        case "IDAT":
                            idat.Write(d, ds, n);
                            break;
                        case "IEND":
                            haveEnd = true;
                            break;
                    }
                    pos = ds + n + 4;
                    if (haveEnd)
                        break;
                }
                if (!haveHeader || !haveEnd || interlace != 0)
                    return false;

                int channels;
                switch (colorType)
                {
                    case 0: channels = 1; if (bitDepth != 1 && bitDepth != 2 && bitDepth != 4 && bitDepth != 8 && bitDepth != 16) return false; break;
                    case 3: channels = 1; if (bitDepth != 1 && bitDepth != 2 && bitDepth != 4 && bitDepth != 8) return false; break;
                    case 2: channels = 3; break;
                    case 4: channels = 2; break;
                    case 6: channels = 4; break;
                    default: return false;
                }
                if (channels > 1 && bitDepth != 8 && bitDepth != 16)
                    return false;
                if (colorType == 3 && (plte == null || plte.Length < 3 || plte.Length % 3 != 0))
                    return false;

                int bitsPerPixel = channels * bitDepth;
                int stride = (w * bitsPerPixel + 7) / 8;
                int bpp = Math.Max(1, bitsPerPixel / 8);
                long rawLength = (long)(stride + 1) * h;
                if (rawLength > int.MaxValue)
                    return false;
                byte[] raw = new byte[rawLength];
                try
                {
                    idat.Position = 0;
                    using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
                    {
                        int got = 0;
                        while (got < raw.Length)
                        {
                            int r = z.Read(raw, got, raw.Length - got);
                            if (r <= 0) break;
                            got += r;
                        }
                        if (got < raw.Length)
                            return false;
                    }
                }
                catch (InvalidDataException)
                {
                    return false;
                }

                px = new Color32[w * h];
                byte[] prev = new byte[stride], cur = new byte[stride];
                int maxSample = (1 << bitDepth) - 1;
                for (int row = 0; row < h; row++)
                {
                    int rs = row * (stride + 1);
                    int filter = raw[rs];
                    for (int i = 0; i < stride; i++)
                    {
                        int x = raw[rs + 1 + i];
                        int a = i >= bpp ? cur[i - bpp] : 0;
                        int b = prev[i];
                        int c = i >= bpp ? prev[i - bpp] : 0;
                        switch (filter)
                        {
                            case 0: break;
                            case 1: x += a; break;
                            case 2: x += b; break;
                            case 3: x += (a + b) >> 1; break;
                            case 4: x += Paeth(a, b, c); break;
                            default: return false;
                        }
                        cur[i] = (byte)x;
                    }

                    int dst = (h - 1 - row) * w; // PNG rows run top-down, the engine's bottom-up
                    for (int col = 0; col < w; col++)
                    {
                        Color32 p;
                        if (colorType == 3)
                        {
                            int idx = Sample(cur, col, bitDepth);
                            if (idx * 3 + 2 >= plte.Length)
                                return false;
                            byte alpha = trns != null && idx < trns.Length ? trns[idx] : (byte)255;
                            p = new Color32(plte[idx * 3], plte[idx * 3 + 1], plte[idx * 3 + 2], alpha);
                        }
                        else
                        {
                            int s0 = Sample(cur, col * channels, bitDepth);
                            if (colorType == 0)
                            {
                                byte g = To8(s0, bitDepth, maxSample);
                                bool transparent = trns != null && trns.Length >= 2 && s0 == (trns[0] << 8 | trns[1]);
                                p = new Color32(g, g, g, transparent ? (byte)0 : (byte)255);
                            }
                            else if (colorType == 4)
                            {
                                byte g = To8(s0, bitDepth, maxSample);
                                p = new Color32(g, g, g, To8(Sample(cur, col * channels + 1, bitDepth), bitDepth, maxSample));
                            }
                            else
                            {
                                int s1 = Sample(cur, col * channels + 1, bitDepth);
                                int s2 = Sample(cur, col * channels + 2, bitDepth);
                                byte alpha = 255;
                                if (colorType == 6)
                                    alpha = To8(Sample(cur, col * channels + 3, bitDepth), bitDepth, maxSample);
                                else if (trns != null && trns.Length >= 6 && s0 == (trns[0] << 8 | trns[1])
                                         && s1 == (trns[2] << 8 | trns[3]) && s2 == (trns[4] << 8 | trns[5]))
                                    alpha = 0;
                                p = new Color32(To8(s0, bitDepth, maxSample), To8(s1, bitDepth, maxSample), To8(s2, bitDepth, maxSample), alpha);
                            }
                        }
                        px[dst + col] = p;
                    }
                    byte[] t = prev; prev = cur; cur = t;
                }
                return true;
            }

            // The n-th sample of a row, at its own bit depth.
            private static int Sample(byte[] row, int n, int bitDepth)
            {
                switch (bitDepth)
                {
                    case 8: return row[n];
                    case 16: return row[2 * n] << 8 | row[2 * n + 1];
                    default:
                        int bit = n * bitDepth;
                        return (row[bit >> 3] >> (8 - bitDepth - (bit & 7))) & ((1 << bitDepth) - 1);
                }
            }

            private static byte To8(int v, int bitDepth, int max)
            {
                if (bitDepth == 8) return (byte)v;
                if (bitDepth == 16) return (byte)(v >> 8);
                return (byte)(v * 255 / max);
            }

            private static int Paeth(int a, int b, int c)
            {
                int p = a + b - c;
                int pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                if (pa <= pb && pa <= pc) return a;
                return pb <= pc ? b : c;
            }
        }
    }
}
