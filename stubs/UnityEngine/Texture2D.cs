// Stand-in for UnityEngine.Texture2D (Unity engine): keeps its size, format and the raw or encoded
// image bytes given to it; decodes and uploads nothing.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        // Replaced, never changed in place, so copies of a texture may share it.
        byte[] _data = new byte[0];

        /// <summary>A blank placeholder (what Resources gives for missing art).</summary>
        public Texture2D() : this(1, 1)
        {
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            this.format = format;
        }

        public TextureFormat format { get; private set; }

        /// <summary>Copies size bytes of pixel data in the texture's format from data.</summary>
        public void LoadRawTextureData(IntPtr data, int size)
        {
            byte[] bytes = new byte[size];
            Marshal.Copy(data, bytes, 0, size);
            _data = bytes;
        }

        public byte[] GetRawTextureData()
        {
            return (byte[])_data.Clone();
        }

        /// <summary>Would upload the pixels to the GPU; there is none.</summary>
        public void Apply()
        {
        }

        /// <summary>
        /// Keeps a PNG or JPEG file's bytes and takes its size from the file's header; false when the
        /// bytes are neither.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (data == null || !(PngSize(data, out w, out h) || JpegSize(data, out w, out h)))
                return false;
            width = w;
            height = h;
            _data = (byte[])data.Clone();
            return true;
        }

        // PNG: 8-byte signature, then the IHDR chunk whose data starts with width and height, big-endian.
        static bool PngSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length < 24 || d[0] != 0x89 || d[1] != (byte)'P' || d[2] != (byte)'N' || d[3] != (byte)'G')
                return false;
            w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
            h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
            return true;
        }

        // JPEG: walk the segments to the first start-of-frame, which holds height then width.
        static bool JpegSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
                return false;
            int i = 2;
            while (i + 9 < d.Length)
            {
                if (d[i] != 0xFF)
                    return false;
                byte marker = d[i + 1];
                int length = (d[i + 2] << 8) | d[i + 3];
                bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (startOfFrame)
                {
                    h = (d[i + 5] << 8) | d[i + 6];
                    w = (d[i + 7] << 8) | d[i + 8];
                    return true;
                }
                i += 2 + length;
            }
            return false;
        }
    }
}
