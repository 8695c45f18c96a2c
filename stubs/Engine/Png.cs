// Part of the engine's stand-in: reads a PNG's size, for Texture2D.
namespace UnityEngine
{
    internal static class Png
    {
        public static (int width, int height) Size(byte[] png)
        {
            if (png == null || png.Length < 24 || png[1] != 'P' || png[2] != 'N' || png[3] != 'G') return (8, 8);
            return (BigEndian(png, 16), BigEndian(png, 20));
        }

        static int BigEndian(byte[] b, int i) { return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }
    }
}
