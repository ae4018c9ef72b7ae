// Stand-in for the Unity engine: Texture2D, Sprite and Font. No pixels are kept or drawn: a texture knows its
// size and the encoded image it was loaded from; a sprite knows its texture and rectangle.
using System;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        private byte[] encoded = new byte[0];

        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }
        public int height { get; private set; }

        // Takes PNG or JPEG bytes (false for anything else); the size is read from the PNG header or the
        // JPEG frame header.
        public bool LoadImage(byte[] data)
        {
            bool png = data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
            bool jpeg = data != null && data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8;
            if (!png && !jpeg) return false;
            encoded = (byte[])data.Clone();
            int w, h;
            if (png)
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            else if (JpegSize(data, out w, out h))
            {
                width = w;
                height = h;
            }
            return true;
        }

        // The stand-in has no pixel codec: this returns the encoded image the texture was last loaded from
        // (JPEG or PNG, as loaded; LoadImage reads both), or no bytes for a texture never loaded.
        public byte[] EncodeToJPG()
        {
            return (byte[])encoded.Clone();
        }

        private static bool JpegSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            int i = 2;
            while (i + 9 < d.Length && d[i] == 0xFF)
            {
                byte marker = d[i + 1];
                int len = (d[i + 2] << 8) | d[i + 3];
                // Start-of-frame markers C0..CF, except DHT (C4), JPG (C8) and DAC (CC).
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = (d[i + 5] << 8) | d[i + 6];
                    w = (d[i + 7] << 8) | d[i + 8];
                    return true;
                }
                i += 2 + len;
            }
            return false;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (texture == null) throw new ArgumentNullException("texture");
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(rect.width * pivot.x, rect.height * pivot.y), name = "" };
        }
    }

    public class Font : Object
    {
    }
}
