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

                Assert.Equal(new System.Drawing.Rectangle(20, 229, 196, 40), button.Bounds);
                Assert.Equal(fontSize / 2, button.Font.Size, 1);
            }
        }
    }
}
