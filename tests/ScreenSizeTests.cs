/*
 * Tests for the resolution helpers that halve a control tree for QVGA and double it back for VGA.
 * One test checks a real form's button. The other checks a hand-built parent and child, which
 * shows the integer rounding. Test parallelization is turned off for the whole assembly, since
 * tests share files and open forms.
 */
using System.Drawing;
using System.Windows.Forms;
using PELLAVEL;
using resolution;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class ScreenSizeTests
    {
        [Fact]
        public void VGAtoQVGA_HalvesTheControlsOfARealForm()
        {
            using (Form form = new frmMainMenu())
            {
                Control button = form.Controls["btnClosed"];
                float fontSize = button.Font.Size;

                ScreenSize.VGAtoQVGA(form);

                // This is the designer's button after halving.
                Assert.Equal(new Rectangle(20, 229, 196, 40), button.Bounds);
                // The font is compared to one decimal place.
                Assert.Equal(fontSize / 2, button.Font.Size, 1);
            }
        }

        [Fact]
        public void VGAtoQVGA_HalvesAndQVGAtoVGA_DoublesTheTopControlAndItsControls()
        {
            using (Control top = new Control { Bounds = new Rectangle(1, 2, 100, 60), Font = new Font("Tahoma", 10F) })
            {
                Control child = new Control { Bounds = new Rectangle(3, 5, 50, 21), Font = new Font("Tahoma", 8F) };
                top.Controls.Add(child);

                ScreenSize.VGAtoQVGA(top);
                // Halving uses integer division: 1→0, 3→1, 5→2, 21→10.
                Assert.Equal(new[] { new Rectangle(0, 1, 50, 30), new Rectangle(1, 2, 25, 10) }, new[] { top.Bounds, child.Bounds });
                Assert.Equal(new[] { 5F, 4F }, new[] { top.Font.Size, child.Font.Size });

                ScreenSize.QVGAtoVGA(top);
                // Doubling does not restore the odd pixels lost, so (1,2) becomes (0,2) and the
                // child height becomes 20, not 21.
                Assert.Equal(new[] { new Rectangle(0, 2, 100, 60), new Rectangle(2, 4, 50, 20) }, new[] { top.Bounds, child.Bounds });
                Assert.Equal(new[] { 10F, 8F }, new[] { top.Font.Size, child.Font.Size });
            }
        }
    }
}
