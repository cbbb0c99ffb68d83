/*
 * Tests the login form against the UserLogin table, which Helpers.SetUsers fills with alice and
 * bob before each test. It covers the user list, the prompts for a missing name or password, a
 * wrong password and a right one. Dispose closes the forms each test leaves open.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PELLAVEL;
using Xunit;

namespace Tests
{
    public class LoginTests : IDisposable
    {
        public LoginTests()
        {
            Helpers.SetUsers(new[] { "alice", "secret", "1" }, new[] { "bob", "pw2", "1" });
        }

        public void Dispose()
        {
            Helpers.CloseForms();
        }

        [Fact]
        public void UserList_ComesFromTheTable()
        {
            using (frmLogin login = new frmLogin())
            {
                ComboBox users = (ComboBox)login.Controls["cbUserName"];
                // The combo box holds exactly the two inserted names, and the password box masks
                // its input with '*'.
                Assert.Equal(new[] { "alice", "bob" }, users.Items.Cast<string>());
                Assert.Equal('*', ((TextBox)login.Controls["tbxPassword"]).PasswordChar);
            }
        }

        [Fact]
        public void AMissingUserOrPassword_IsAskedFor_AndOpensNoMenu()
        {
            string[] boxes = Helpers.ConfirmingMessageBoxes(() =>
            {
                Helpers.LogIn("", "secret");
                // A password made only of spaces counts as missing, just like an empty one.
                Helpers.LogIn("alice", "   ");
            });

            Assert.Equal(new[] { "Please Select Username", "Please Input Password" }, boxes);
            Assert.Null(Helpers.OpenForm<frmMainMenu>());
        }

        [Fact]
        public void WrongPassword_ShowsTheErrorAndOpensNoMenu()
        {
            // This is bob's password, so the test fails if a password is accepted whenever any
            // user has it.
            Helpers.LogIn("alice", "pw2");
            frmLogin login = Helpers.OpenForm<frmLogin>();

            Assert.True(login.Controls["lblError"].Visible);
            Assert.Null(Helpers.OpenForm<frmMainMenu>());
            // userName stays empty after a failed login.
            Assert.Equal(String.Empty, login.userName);
        }

        [Fact]
        public void RightPassword_OpensTheMenuAndSetsTheUser()
        {
            // Spaces around the name and the password are ignored, and userName holds the trimmed
            // name.
            Assert.NotNull(Helpers.LogIn(" alice ", " secret "));

            // After a successful login the login form is only hidden, so exactly one instance of
            // it is still open.
            frmLogin login = Application.OpenForms.OfType<frmLogin>().Single();
            Assert.False(login.Visible);
            Assert.Equal("alice", login.userName);
        }
    }
}
