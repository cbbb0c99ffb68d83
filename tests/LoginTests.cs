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

        private static frmLogin LogIn(string user, string password)
        {
            frmLogin login = new frmLogin();
            login.Show();
            login.Controls["cbUserName"].Text = user;
            login.Controls["tbxPassword"].Text = password;
            ((Button)login.Controls["btnLogin"]).PerformClick();
            return login;
        }

        [Fact]
        public void UserList_ComesFromTheTable()
        {
            using (frmLogin login = new frmLogin())
            {
                ComboBox users = (ComboBox)login.Controls["cbUserName"];
                Assert.Equal(new[] { "alice", "bob" }, users.Items.Cast<string>());
            }
        }

        [Fact]
        public void WrongPassword_ShowsTheErrorAndOpensNoMenu()
        {
            frmLogin login = LogIn("alice", "pw2");

            Assert.True(login.Controls["lblError"].Visible);
            Assert.Null(Helpers.OpenForm<frmMainMenu>());
            Assert.Equal(String.Empty, login.userName);
        }

        [Fact]
        public void RightPassword_OpensTheMenuAndSetsTheUser()
        {
            frmLogin login = LogIn(" alice ", " secret ");

            Assert.NotNull(Helpers.OpenForm<frmMainMenu>());
            Assert.False(login.Visible);
            Assert.Equal("alice", login.userName);
        }
    }
}
