/*
 * Tests the history screen, which shows the rows of one day's CSV file from the History folder
 * under Program.AppFolder in a grid of Time, User, Sub-Tank and Result. Each test starts with
 * alice as the only user and no History folder, and Dispose closes every form. One test fills the
 * folder by sending from the PLC screen; the other writes the day files itself and changes the
 * date picker.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELLAVEL;
using Xunit;

namespace Tests
{
    public class HistoryTests : IDisposable
    {
        private readonly string folder = Path.Combine(Program.AppFolder, "History");

        public HistoryTests()
        {
            Helpers.SetUsers(new[] { "alice", "secret", "1" });
            // Deleting the folder means today's file holds only this test's sends.
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        public void Dispose()
        {
            Helpers.CloseForms();
        }

        private static string[] Rows(Form history)
        {
            DataTable rows = (DataTable)((DataGrid)history.Controls["dataGrid1"]).DataSource;
            Assert.Equal(new[] { "Time", "User", "Sub-Tank", "Result" }, rows.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // Each row is turned into its values joined by "|", so the asserts can compare plain
            // strings.
            return rows.Rows.Cast<DataRow>().Select(row => String.Join("|", row.ItemArray)).ToArray();
        }

        [Fact]
        public void TodaysSends_ShowWithTheUser()
        {
            Helpers.WriteSettings(1, "100");
            Helpers.PressKey(Helpers.LogIn("alice", "secret"), Keys.F1);
            frmPLCcommunication plc = Helpers.OpenForm<frmPLCcommunication>();
            plc.Controls["tbxSubTank"].Text = "ST-1,A";
            Helpers.Click(plc, "btnSend");
            plc.Controls["tbxSubTank"].Text = "ST-2";
            Helpers.Click(plc, "btnSend");

            Helpers.PressKey(plc, Keys.F1);
            Helpers.PressKey(Helpers.OpenForm<frmMainMenu>(), Keys.F2);

            string[] rows = Rows(Helpers.OpenForm<frmHistory>());
            // Skip(1).Take(2) drops the time and the result, leaving user and sub-tank; "ST-1,A"
            // keeps its comma, so the history file has to quote it for it to read back as one
            // field.
            Assert.Equal(new[] { "alice|ST-1,A", "alice|ST-2" }, rows.Select(row => string.Join("|", row.Split('|').Skip(1).Take(2))));
        }

        [Fact]
        public void PickingADate_ShowsThatDatesRowsOnly()
        {
            Directory.CreateDirectory(folder);
            // The second row's result holds a comma inside quotes and must come back as a single
            // field.
            File.WriteAllText(Path.Combine(folder, "20250102.csv"), "08:00:00,bob,A1,OK\n09:00:00,bob,A2,\"Unable to read, timed out\"\n");
            File.WriteAllText(Path.Combine(folder, "20250103.csv"), "10:00:00,alice,B1,E1\n");
            Helpers.PressKey(Helpers.LogIn("alice", "secret"), Keys.F2);
            frmHistory history = Helpers.OpenForm<frmHistory>();
            DateTimePicker picker = (DateTimePicker)history.Controls["dateTimePicker1"];

            picker.Value = new DateTime(2025, 1, 2);
            Assert.Equal(new[] { "08:00:00|bob|A1|OK", "09:00:00|bob|A2|Unable to read, timed out" }, Rows(history));

            // No file exists for 4 January, so the grid is empty but still has its four columns,
            // which Rows checks first.
            picker.Value = new DateTime(2025, 1, 4);
            Assert.Empty(Rows(history));
        }
    }
}
