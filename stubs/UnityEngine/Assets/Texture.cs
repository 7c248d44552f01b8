// Stand-in for UnityEngine.Texture and UnityEngine.Texture2D: no pixels are kept (nothing draws); a
// texture is a size. LoadImage reads the size from a PNG or JPEG header (2x2 when there is none), and
// EncodeToPNG writes a real PNG file of a blank (transparent) image of that size.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Takes the size of the PNG or JPEG in data; false (and 2x2) when data is neither.</summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            bool ok = ReadImageSize(data, out w, out h);
            width = ok ? w : 2;
            height = ok ? h : 2;
            return ok;
        }

        public byte[] EncodeToPNG()
        {
            // Raw scanlines: a filter byte (0) then width RGBA pixels of 0 each.
            byte[] raw = new byte[(long)height * (1 + width * 4)];
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var ihdr = new byte[13];
            WriteBE(ihdr, 0, width);
            WriteBE(ihdr, 4, height);
            ihdr[8] = 8;  // bit depth
            ihdr[9] = 6;  // colour type RGBA
            WriteChunk(png, "IHDR", ihdr);
            WriteChunk(png, "IDAT", z.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static bool ReadImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null) return false;
            // PNG: signature, then the IHDR chunk with width and height big-endian.
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G'
                && d[12] == 'I' && d[13] == 'H' && d[14] == 'D' && d[15] == 'R')
            {
                w = ReadBE(d, 16, 4);
                h = ReadBE(d, 20, 4);
                return w > 0 && h > 0;
            }
            // JPEG: walk the segments to the first start-of-frame, which holds height then width.
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int p = 2;
                while (p + 4 <= d.Length && d[p] == 0xFF)
                {
                    int m = d[p + 1];
                    if (m == 0xFF) { p++; continue; }
                    if (m == 0x01 || (m >= 0xD0 && m <= 0xD8)) { p += 2; continue; }
                    int len = ReadBE(d, p + 2, 2);
                    bool sof = m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC;
                    if (sof && p + 9 <= d.Length)
                    {
                        h = ReadBE(d, p + 5, 2);
                        w = ReadBE(d, p + 7, 2);
                        return w > 0 && h > 0;
                    }
                    p += 2 + len;
                }
            }
            return false;
        }

        static int ReadBE(byte[] d, int at, int n)
        {
            int v = 0;
            for (int i = 0; i < n; i++) v = (v << 8) | d[at + i];
            return v;
        }

        static void WriteBE(byte[] d, int at, int v)
        {
            d[at] = (byte)(v >> 24); d[at + 1] = (byte)(v >> 16); d[at + 2] = (byte)(v >> 8); d[at + 3] = (byte)v;
        }

        static void WriteChunk(Stream s, string type, byte[] body)
        {
            var head = new byte[8];
            WriteBE(head, 0, body.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(body, 0, body.Length);
            uint crc = Crc(Crc(0xFFFFFFFFu, head, 4, 4), body, 0, body.Length) ^ 0xFFFFFFFFu;
            var tail = new byte[4];
            WriteBE(tail, 0, (int)crc);
            s.Write(tail, 0, 4);
        }

        static uint Crc(uint c, byte[] d, int at, int n)
        {
            for (int i = at; i < at + n; i++)
            {
                c ^= d[i];
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
            }
            return c;
        }
    }
}
