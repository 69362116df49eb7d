using System.Drawing;
using System.Drawing.Imaging;

namespace Zennotia.Common
{
    public static class ImageConv
    {
        /// <summary>
        /// Scales src to the size of dst, a 1bpp indexed bitmap, and writes it there in black and
        /// white: a pixel brighter than half is white.
        /// </summary>
        public static void Conv1bpp(ref Bitmap dst, Bitmap src)
        {
            using (Bitmap scaled = new Bitmap(src, dst.Width, dst.Height))
            {
                Rectangle rect = new Rectangle(0, 0, dst.Width, dst.Height);
                BitmapData data = dst.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
                byte[] row = new byte[data.Stride];
                for (int y = 0; y < dst.Height; y++)
                {
                    System.Array.Clear(row, 0, row.Length);
                    for (int x = 0; x < dst.Width; x++)
                    {
                        if (scaled.GetPixel(x, y).GetBrightness() > 0.5f)
                            row[x >> 3] |= (byte)(0x80 >> (x & 7));
                    }
                    System.Runtime.InteropServices.Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
                }
                dst.UnlockBits(data);
            }
        }
    }
}
