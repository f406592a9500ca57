// Stand-in for UnityEngine.Texture, Texture2D, Sprite and ScreenCapture (Unity engine, not
// rebuilt): textures keep RGBA pixels (bottom row first) and EncodeToPNG writes a real PNG; a
// screen capture is a blank opaque image of the screen's size, as nothing is rendered.
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        internal readonly byte[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
        }

        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            byte[] header = new byte[13];
            BigEndian(header, 0, (uint)width);
            BigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            MemoryStream data = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(data, CompressionLevel.Fastest, true))
            {
                int stride = width * 4;
                for (int y = height - 1; y >= 0; y--)
                {
                    zlib.WriteByte(0);
                    zlib.Write(pixels, y * stride, stride);
                }
            }
            WriteChunk(png, "IDAT", data.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteChunk(Stream png, string type, byte[] data)
        {
            byte[] head = new byte[8];
            BigEndian(head, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            byte[] crc = new byte[4];
            BigEndian(crc, 0, Crc32.Compute(data, 0, Crc32.Compute(head, 4, 0xFFFFFFFFu)) ^ 0xFFFFFFFFu);
            png.Write(head);
            png.Write(data);
            png.Write(crc);
        }

        private static void BigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }

    /// <summary>CRC-32 (IEEE), as PNG chunks and the animator's name hashes use it.</summary>
    internal static class Crc32
    {
        private static readonly uint[] table = new uint[256];

        static Crc32()
        {
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                table[n] = c;
            }
        }

        /// <summary>Runs the register (start with 0xFFFFFFFF, invert at the end) over bytes[start..].</summary>
        public static uint Compute(byte[] bytes, int start, uint crc)
        {
            for (int i = start; i < bytes.Length; i++)
            {
                crc = table[(crc ^ bytes[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The rect and pivot are dropped here; a Unity sprite keeps them and shows only that
            // part of the texture.
            return new Sprite { texture = texture };
        }
    }

    public static class ScreenCapture
    {
        public static Texture2D CaptureScreenshotAsTexture(int superSize = 1)
        {
            Texture2D shot = new Texture2D(Screen.width * superSize, Screen.height * superSize);
            for (int i = 3; i < shot.pixels.Length; i += 4)
            {
                shot.pixels[i] = 255;
            }
            return shot;
        }

        public static void CaptureScreenshot(string filename, int superSize = 1)
        {
            // Writes at once, and the image is blank and opaque; Unity captures the rendered frame
            // and writes the file at the end of the current frame.
            File.WriteAllBytes(filename, CaptureScreenshotAsTexture(superSize).EncodeToPNG());
        }
    }
}
