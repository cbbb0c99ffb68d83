/*
 * Shows one day's sends in a grid, read from the daily CSV file that the communication form
 * appends to. The constructor and each change of the picked date call ShowHistory, which builds a
 * fresh four-column table from the file at HistoryPath and binds it, so the grid only ever shows
 * that one file. The communication form writes through the same HistoryPath, which keeps both
 * sides on one file name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CsvReadWrite;

namespace PELLAVEL
{
    public class frmHistory : Form
    {
        private DataGrid dataGrid1;
        private Label label2;
        private DateTimePicker dateTimePicker1;
        private Label label1;
        private Button btnMainmenu;
        private System.ComponentModel.IContainer components = null;

        public frmHistory()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it reads dateTimePicker1; the picker starts
            // on the current date, so the form opens on today's sends.
            ShowHistory();
        }

        /// <summary>
        /// Lists the sends of the date picked; a date with no file gives an empty list.
        /// </summary>
        private void ShowHistory()
        {
            DataTable history = new DataTable();
            history.Columns.Add("Time");
            history.Columns.Add("User");
            history.Columns.Add("Sub-Tank");
            history.Columns.Add("Result");

            string path = HistoryPath(this.dateTimePicker1.Value);
            // A missing file still binds the new empty table, which clears any rows left from the
            // previous date.
            if (File.Exists(path))
            {
                using (CsvReader reader = new CsvReader(path))
                {
                    foreach (List<string> row in reader.ReadToEnd())
                    {
                        // Each row needs at least four cells or the indexing throws; cells after
                        // the fourth are ignored.
                        history.Rows.Add(row[0], row[1], row[2], row[3]);
                    }
                }
            }
            this.dataGrid1.DataSource = history;
        }

        private void dateTimePicker1_ValueChanged(object sender, EventArgs e)
        {
            ShowHistory();
        }

        /// <summary>
        /// The sends of one day: History/yyyyMMdd.csv beside PELLAVEL.exe, rows of Time, User,
        /// Sub-Tank, Result.
        /// </summary>
        internal static string HistoryPath(DateTime day)
        {
            return Path.Combine(Path.Combine(Program.AppFolder, "History"), day.ToString("yyyyMMdd") + ".csv");
        }

        private void btnMainmenu_Click(object sender, EventArgs e)
        {
            Form frm = new frmMainMenu();
            frm.Show();
            this.Close();
        }

        private void frmHistory_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1) btnMainmenu_Click(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.dataGrid1 = new DataGrid();
            this.label2 = new Label();
            this.dateTimePicker1 = new DateTimePicker();
            this.label1 = new Label();
            this.btnMainmenu = new Button();
            this.SuspendLayout();
            // 
            // dataGrid1
            // 
            this.dataGrid1.BackgroundColor = Color.FromArgb(128, 128, 128);
            this.dataGrid1.Location = new Point(12, 128);
            this.dataGrid1.Name = "dataGrid1";
            this.dataGrid1.Size = new Size(443, 360);
            this.dataGrid1.TabIndex = 18;
            // 
            // label2
            // 
            this.label2.Font = new Font("Tahoma", 20F, FontStyle.Regular);
            this.label2.Location = new Point(12, 80);
            this.label2.Name = "label2";
            this.label2.Size = new Size(87, 34);
            this.label2.Text = "Date :";
            // 
            // dateTimePicker1
            // 
            this.dateTimePicker1.Font = new Font("Tahoma", 25F, FontStyle.Regular);
            this.dateTimePicker1.Location = new Point(105, 74);
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.Size = new Size(350, 48);
            this.dateTimePicker1.TabIndex = 22;
            this.dateTimePicker1.ValueChanged += new EventHandler(this.dateTimePicker1_ValueChanged);
            // 
            // label1
            // 
            this.label1.BackColor = Color.DarkBlue;
            this.label1.Font = new Font("Tahoma", 30F, FontStyle.Regular);
            this.label1.ForeColor = Color.White;
            this.label1.Location = new Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(480, 61);
            this.label1.Text = "History";
            this.label1.TextAlign = ContentAlignment.TopCenter;
            // 
            // btnMainmenu
            // 
            this.btnMainmenu.Font = new Font("Tahoma", 11F, FontStyle.Regular);
            this.btnMainmenu.Location = new Point(12, 508);
            this.btnMainmenu.Name = "btnMainmenu";
            this.btnMainmenu.Size = new Size(108, 48);
            this.btnMainmenu.TabIndex = 26;
            this.btnMainmenu.Text = "Main menu[F1]";
            this.btnMainmenu.Click += new EventHandler(this.btnMainmenu_Click);
            // 
            // frmHistory
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = Color.Lavender;
            this.ClientSize = new Size(480, 570);
            this.ControlBox = false;
            this.Controls.Add(this.btnMainmenu);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.dateTimePicker1);
            this.Controls.Add(this.dataGrid1);
            this.Controls.Add(this.label2);
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.KeyDown += new KeyEventHandler(this.frmHistory_KeyDown);
            this.Name = "frmHistory";
            this.Text = "frmHistory";
            this.ResumeLayout(false);
        }
    }
}
