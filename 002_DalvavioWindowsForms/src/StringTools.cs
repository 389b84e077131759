/*
 * Measures how wide a string really draws, without the padding Graphics.MeasureString adds. It
 * draws the text right-aligned into a 32-by-1 bitmap followed by a '|' and scans left for the
 * first dark pixel.
 */
using System.Drawing;

namespace Dalvavio.Windows.Forms
{
    public class StringTools
    {
        /// <summary>
        /// Has only static members, so no instance is ever created.
        /// </summary>
        private StringTools()
        {
        }

        public static SizeF MeasureDisplayString(Graphics graphics, string text, Font font)
        {
            Bitmap bitmap = new Bitmap(32, 1, graphics);
            SizeF size = graphics.MeasureString(text, font);
            Graphics bitmapGraphics = Graphics.FromImage(bitmap);
            int width = (int)size.Width;
            if (bitmapGraphics != null)
            {
                bitmapGraphics.Clear(Color.White);
                // The text ends just before the right edge, and the half-height upward shift makes
                // the single pixel row pass through the middle of the glyphs.
                bitmapGraphics.DrawString(text + "|", font, Brushes.Black, 32 - width, -font.Height / 2);
                // Each pixel checked from the right, including the one where the '|' is found,
                // takes one from the width. For example, width 50 with the bar found at column 28
                // is reduced four times, to 46.
                for (int i = 31; i >= 0; i--)
                {
                    width--;
                    // A dark pixel, not only a black one: the '|' may be drawn antialiased.
                    if (bitmap.GetPixel(i, 0).R < 128)
                    {
                        break;
                    }
                }
                bitmapGraphics.Dispose();
            }
            bitmap.Dispose();
            return new SizeF(width, size.Height);
        }

        public static int MeasureDisplayStringWidth(Graphics graphics, string text, Font font)
        {
            // The measured width truncated to whole pixels.
            return (int) MeasureDisplayString(graphics, text, font).Width;
        }
    }
}
