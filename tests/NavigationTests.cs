/*
 * Checks how the main menu and the screens it opens replace one another: the form left behind is
 * disposed, not hidden. Only the hidden login form and the shown form therefore stay open. Each
 * screen is reached by its button and by its function key, and left by its Main Menu button and by
 * F1. F4 or the Close button closes every form.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PELLAVEL;
using Xunit;

namespace Tests
{
    public class NavigationTests : IDisposable
    {
        public NavigationTests()
        {
            Helpers.SetUsers(new[] { "alice", "secret", "1" });
        }

        public void Dispose()
        {
            Helpers.CloseForms();
        }

        private static Form Shown(Type screen)
        {
            // Single fails the test if the screen is not shown at all or is shown more than once.
            return Application.OpenForms.Cast<Form>().Single(form => form.Visible && form.GetType() == screen);
        }

        [Theory]
        [InlineData("btnCommunication", Keys.F1, typeof(frmPLCcommunication))]
        [InlineData("btnHistory", Keys.F2, typeof(frmHistory))]
        [InlineData("btnSettings", Keys.F3, typeof(frmSettings))]
        public void MenuButtonAndKey_OpenTheScreen_AndMainMenuButtonAndF1GoBack(string button, Keys key, Type screen)
        {
            frmMainMenu menu = Helpers.LogIn("alice", "secret");

            Helpers.Click(menu, button);
            Form opened = Shown(screen);
            Assert.True(menu.IsDisposed);

            Helpers.Click(opened, "btnMainmenu");
            menu = Helpers.OpenForm<frmMainMenu>();
            Assert.True(opened.IsDisposed);

            Helpers.PressKey(menu, key);
            opened = Shown(screen);
            Assert.True(menu.IsDisposed);

            Helpers.PressKey(opened, Keys.F1);
            Assert.NotNull(Helpers.OpenForm<frmMainMenu>());
            Assert.True(opened.IsDisposed);
            // The two open forms are the hidden login form and the menu; every screen opened along
            // the way has been disposed.
            Assert.Equal(2, Application.OpenForms.Count);
        }

        [Fact]
        public void AppClose_ClosesEveryForm()
        {
            Helpers.PressKey(Helpers.LogIn("alice", "secret"), Keys.F4);
            // After F4 no form is left open, the hidden login form included.
            Assert.Empty(Application.OpenForms);

            Helpers.Click(Helpers.LogIn("alice", "secret"), "btnClosed");
            Assert.Empty(Application.OpenForms);
        }

        [Fact]
        public void PlcScreen_NamesTheUserWhoLoggedIn()
        {
            Helpers.Click(Helpers.LogIn("alice", "secret"), "btnCommunication");

            // label2 shows the name that was used to log in.
            Assert.Equal("User : alice", Helpers.OpenForm<frmPLCcommunication>().Controls["label2"].Text);
        }
    }
}
