/*
 * Prints a panel by rendering it to an off-screen bitmap of its own size and drawing that bitmap
 * into a target rectangle, shrunk on one side so the panel's aspect ratio is kept.
 */
using System.Drawing;
using System.Windows.Forms;
namespace EasyProPlan
{
    public static class Extensions
    {
        public static void PrintToGraphics(this Panel p, Graphics graphics, Rectangle bounds)
        {
            using (Bitmap img = new Bitmap(p.Width, p.Height))
            {
                p.DrawToBitmap(img, new Rectangle(0, 0, img.Width, img.Height));
                Rectangle imgBounds = bounds;
                double widthRatio = (double)img.Width / bounds.Width;
                double heightRatio = (double)img.Height / bounds.Height;
                // Example: a 200×100 panel into 400×400 gives ratios 0.5 and 0.25, so the height
                // becomes 0.25×400/0.5 = 200 and the image is drawn 400×200 from the rectangle's
                // top-left.
                if (widthRatio < heightRatio)//reduce width
                {
                    imgBounds.Width = (int)(widthRatio * imgBounds.Width / heightRatio);
                }
                else               //reduce height
                {
                    imgBounds.Height = (int)(heightRatio * imgBounds.Height / widthRatio);

                }
                // Bounds are read in display units rather than the current page unit.
                graphics.PageUnit = GraphicsUnit.Display;
                graphics.DrawImage(img, imgBounds);
            }
        }


    }
}
