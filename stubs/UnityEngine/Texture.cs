// Plain stand-in for Unity's Texture and Texture2D: no pixels are kept. LoadImage keeps the file's
// bytes and reads the size from a PNG or JPEG header; EncodeToPNG hands back the bytes loaded.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        private byte[] image_data = new byte[0];

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// Takes PNG or JPEG file bytes; false (texture unchanged) for anything else.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 4)
            {
                return false;
            }
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                if (data.Length < 24)
                {
                    return false;
                }
                // The IHDR chunk follows the 8-byte signature: length, "IHDR", width, height.
                width = bigEndian(data, 16, 4);
                height = bigEndian(data, 20, 4);
            }
            else if (data[0] == 0xFF && data[1] == 0xD8)
            {
                if (!readJpegSize(data))
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            image_data = (byte[])data.Clone();
            return true;
        }

        public byte[] EncodeToPNG()
        {
            return (byte[])image_data.Clone();
        }

        /// Walks the JPEG segments to the start-of-frame, which holds height then width.
        private bool readJpegSize(byte[] data)
        {
            int i = 2;
            while (i + 9 < data.Length && data[i] == 0xFF)
            {
                int marker = data[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = bigEndian(data, i + 5, 2);
                    width = bigEndian(data, i + 7, 2);
                    return true;
                }
                i += 2 + bigEndian(data, i + 2, 2);
            }
            return false;
        }

        private static int bigEndian(byte[] data, int start, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
            {
                value = (value << 8) | data[start + i];
            }
            return value;
        }
    }
}
