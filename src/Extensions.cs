using System.Drawing;
using System.Windows.Forms;
namespace EasyProPlan
{
    public static class Extensions
    {
        /// <summary>
        /// Renders the panel to a bitmap and fits it inside bounds, keeping its aspect ratio.
        /// </summary>
        public static void PrintToGraphics(this Panel p, Graphics graphics, Rectangle bounds)
        {
            using (Bitmap img = new Bitmap(p.Width, p.Height))
            {
                p.DrawToBitmap(img, new Rectangle(0, 0, img.Width, img.Height));
                Rectangle imgSize = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                // Example: a 1000x500 panel on 800x800 bounds gives ratios 1.25 and 0.625, so the
                // height shrinks to 400 and the width stays 800.
                double reqRatio = (double)img.Width / bounds.Width;
                double maxRatio = (double)img.Height / bounds.Height;
                if (reqRatio < maxRatio)//reduce width
                {
                    imgSize.Width = (int)(reqRatio * imgSize.Width / maxRatio);
                }
                else               //reduce height
                {
                    imgSize.Height = (int)(maxRatio * imgSize.Height / reqRatio);

                }
                // Drawing uses display units so the scaled size matches the page.
                graphics.PageUnit = GraphicsUnit.Display;
                graphics.DrawImage(img, imgSize);
            }
        }


    }
}
