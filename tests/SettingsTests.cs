/*
 * UI tests of the settings form, driven through key presses from the main menu after logging in as
 * a test user. The constructor runs before each test: it sets the user list and deletes
 * settings.csv in the exe folder, so every test starts with no saved settings. Dispose closes the
 * forms the test opened.
 */
using System;
using System.IO;
using System.Windows.Forms;
using PELLAVEL;
using Xunit;

namespace Tests
{
    public class SettingsTests : IDisposable
    {
        public SettingsTests()
        {
            Helpers.SetUsers(new[] { "alice", "secret", "1" });
            File.Delete(Path.Combine(Program.AppFolder, "settings.csv"));
        }

        public void Dispose()
        {
            Helpers.CloseForms();
        }

        private static frmSettings OpenSettings(frmMainMenu menu)
        {
            // F3 on the main menu opens the settings form, which is then fetched as the open
            // instance.
            Helpers.PressKey(menu, Keys.F3);
            return Helpers.OpenForm<frmSettings>();
        }

        private static string[] Values(frmSettings settings)
        {
            // The nine values come in a fixed order: the two check boxes, the line-ending combo,
            // the four IP parts, the port and the dm field.
            return new[] {
                settings.light_check.Checked.ToString(), settings.small_check.Checked.ToString(), settings.ComboBox1.Text,
                settings.iptext1.Text, settings.iptext2.Text, settings.iptext3.Text, settings.iptext4.Text,
                settings.port_text.Text, settings.dm_text.Text };
        }

        [Fact]
        public void WithNoFile_TheDesignersValuesShow()
        {
            frmSettings settings = OpenSettings(Helpers.LogIn("alice", "secret"));

            // With no settings file, the form shows its built-in values, and the combo is empty.
            Assert.Equal(new[] { "False", "False", "", "192", "168", "100", "10", "8501", "11000" }, Values(settings));
        }

        [Fact]
        public void AnEdit_SurvivesLeavingAndOpeningSettingsAgain()
        {
            frmSettings settings = OpenSettings(Helpers.LogIn("alice", "secret"));
            settings.light_check.Checked = true;
            settings.ComboBox1.Text = "CR+LF";
            settings.iptext1.Text = "127";
            settings.iptext2.Text = "0";
            settings.iptext3.Text = "0";
            settings.iptext4.Text = "1";
            settings.port_text.Text = "9501";
            settings.dm_text.Text = "200";

            // F1 leaves settings back to the main menu, which is fetched again to reopen settings.
            Helpers.PressKey(settings, Keys.F1);
            settings = OpenSettings(Helpers.OpenForm<frmMainMenu>());

            // Every edited value comes back on the new form, and the untouched small_check stays
            // False.
            Assert.Equal(new[] { "True", "False", "CR+LF", "127", "0", "0", "1", "9501", "200" }, Values(settings));
        }
    }
}
