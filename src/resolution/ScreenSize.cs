/*
 * Rescales a control and its direct children between two layouts. VGAtoQVGA halves positions,
 * sizes and font sizes, and QVGAtoVGA doubles them. Only the immediate Controls collection is
 * walked, so controls nested inside a child keep their original layout.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace resolution
{
    class ScreenSize
    {
        // VGA : 640 * 480
        // QVGA : 320 * 240
        public static void VGAtoQVGA(Control top)
        {
            foreach (Control c in top.Controls)
            {
                // The int cast truncates: a Left of 25 becomes 12, so halving and then doubling
                // can lose a pixel on odd values.
                c.Left = (int)(c.Left * 0.5);
                c.Top = (int)(c.Top * 0.5);

                c.Width = (int)(c.Width * 0.5);
                c.Height = (int)(c.Height * 0.5);

                try
                {
                    // If a child's font cannot be created, it keeps its old font while its bounds
                    // are still scaled. The top control's font change below has no such catch.
                    c.Font = new Font(c.Font.Name, (float)(c.Font.Size * 0.5), c.Font.Style);
                }
                catch (NotSupportedException) { }
            }

            // The top control is scaled after its children, using its own position and size.
            top.Left = (int)(top.Left * 0.5);
            top.Top = (int)(top.Top * 0.5);

            top.Width = (int)(top.Width * 0.5);
            top.Height = (int)(top.Height * 0.5);

            top.Font = new Font(top.Font.Name, (float)(top.Font.Size * 0.5), top.Font.Style);
        }
        
        // QVGA : 320 * 240
        // VGA : 640 * 480
        public static void QVGAtoVGA(Control top)
        {
            foreach (Control c in top.Controls)
            {
                c.Left = c.Left * 2;
                c.Top = c.Top * 2;

                c.Width = c.Width * 2;
                c.Height = c.Height * 2;

                try
                {
                    // Font size doubles exactly, e.g. 9 points becomes 18, with the same name and
                    // style.
                    c.Font = new Font(c.Font.Name, c.Font.Size*2, c.Font.Style);
                }
                catch (NotSupportedException) { }
            }

            top.Left = top.Left * 2;
            top.Top = top.Top * 2;

            top.Width = top.Width * 2;
            top.Height = top.Height * 2;

            top.Font = new Font(top.Font.Name, top.Font.Size*2, top.Font.Style);
        }
    }

}
