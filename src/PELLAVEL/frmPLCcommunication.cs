/*
 * Sends a typed sub-tank text to a PLC over TCP and records each attempt. A send reads the PLC
 * address, port and DM start from a freshly loaded settings form, writes one command and turns the
 * one-line reply, or any error, into a result string. Each result, good or bad, becomes a row in
 * the on-screen table and is added to the day's history file by reading and rewriting it with the
 * CSV classes. The user name is taken once, at construction, from the open login form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using CsvReadWrite;

namespace PELLAVEL
{
    public class frmPLCcommunication : Form
    {
        private Label label2;
        private Label label3;
        private TextBox tbxSubTank;
        private DataGrid dataGrid1;
        private Button btnMainmenu;
        private Button btnClear;
        private Button btnSend;
        private Label label1;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Milliseconds; bounds both the wait for the connection and each wait for a reply byte.
        /// </summary>
        private const int PLC_TIMEOUT = 3000;
        private String userName;
        /// <summary>
        /// Holds only this form's sends; Clear empties it, while the history file keeps them.
        /// </summary>
        private DataTable sends = new DataTable();

        public frmPLCcommunication()
        {
            InitializeComponent();
            InitialDataControl();
        }

        private void InitialDataControl()
        {
            // The login form stays alive, hidden, behind the screens it opened.
            frmLogin login = Application.OpenForms.OfType<frmLogin>().First();
            // First throws if no login form is open, so this form can only be built while one
            // exists.
            userName = login.userName;
            this.label2.Text = "User : " + userName;

            sends.Columns.Add("Time");
            sends.Columns.Add("Sub-Tank");
            sends.Columns.Add("Result");
            this.dataGrid1.DataSource = sends;
        }

        /// <summary>
        /// Writes the text into the PLC's data memory from the DM of the settings with one
        /// upper-link command, "WRS DM{DM}.H {n} {w1} ... {wn}" and CR: two ASCII characters to a
        /// 16-bit word, the first in the high byte. Gives the PLC's reply (OK, or an error code
        /// such as E1), or the message of the error that stopped the exchange.
        /// </summary>
        private string SendToPlc(string text)
        {
            // A new settings form is loaded on each send, so values saved in Settings apply to the
            // next send without reopening this form.
            frmSettings settings = new frmSettings();
            settings.LoadSettings();
            string host = settings.iptext1.Text + "." + settings.iptext2.Text + "." + settings.iptext3.Text + "." + settings.iptext4.Text;

            byte[] chars = Encoding.ASCII.GetBytes(text);
            // With text ABC the bytes are 41 42 43 hex, the count is (3 + 1) / 2 = 2 and the words
            // are 4142 and 4300: an odd last character gets a zero low byte. Characters outside
            // ASCII are sent as the code of '?'.
            StringBuilder command = new StringBuilder("WRS DM" + settings.dm_text.Text + ".H " + (chars.Length + 1) / 2);
            for (int i = 0; i < chars.Length; i += 2)
            {
                command.Append(" " + (chars[i] << 8 | (i + 1 < chars.Length ? chars[i + 1] : 0)).ToString("X4"));
            }
            command.Append("\r");

            try
            {
                using (TcpClient client = new TcpClient())
                {
                    // A port that is not a number makes int.Parse throw here, inside the try, so
                    // the error comes back as the result text.
                    IAsyncResult connecting = client.BeginConnect(host, int.Parse(settings.port_text.Text), null, null);
                    if (!connecting.AsyncWaitHandle.WaitOne(PLC_TIMEOUT))
                    {
                        return "Connection to " + host + " timed out";
                    }
                    client.EndConnect(connecting);
                    // With a receive timeout, a PLC that stops answering makes ReadByte throw
                    // after three seconds, and the catch turns that into the result.
                    client.ReceiveTimeout = PLC_TIMEOUT;
                    NetworkStream stream = client.GetStream();
                    byte[] request = Encoding.ASCII.GetBytes(command.ToString());
                    stream.Write(request, 0, request.Length);

                    StringBuilder reply = new StringBuilder();
                    int b;
                    // The reply ends at the first CR or LF, or when the PLC closes the connection;
                    // the ending character is not kept.
                    while ((b = stream.ReadByte()) != -1 && b != '\r' && b != '\n')
                    {
                        reply.Append((char)b);
                    }
                    return reply.ToString();
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            finally
            {
                settings.Dispose();
            }
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            string subTank = this.tbxSubTank.Text.Trim();
            if (subTank == String.Empty)
            {
                MessageBox.Show("Please Input Sub-Tank");
                this.tbxSubTank.Focus();
                return;
            }
            string result = SendToPlc(subTank);
            // One timestamp serves the table, the history row and the file name, so a send is
            // filed under the same day as the time it shows.
            DateTime now = DateTime.Now;
            string time = now.ToString("HH:mm:ss");
            sends.Rows.Add(time, subTank, result);
            this.tbxSubTank.Focus();

            // CsvWriter always starts a new file, so the day's rows are read and written again.
            string path = frmHistory.HistoryPath(now);
            List<List<string>> rows = new List<List<string>>();
            if (File.Exists(path))
            {
                using (CsvReader reader = new CsvReader(path))
                {
                    rows = reader.ReadToEnd();
                }
            }
            // Cells follow the Time, User, Sub-Tank, Result order that frmHistory reads by
            // position.
            rows.Add(new List<string> { time, userName, subTank, result });
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (CsvWriter writer = new CsvWriter(path))
            {
                writer.Write(rows);
            }
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            this.tbxSubTank.Text = String.Empty;
            sends.Rows.Clear();
        }
        private void frmPLCcommunication_Load(object sender, EventArgs e)
        {
            if (Screen.PrimaryScreen.Bounds.Width == 240)
            {
                resolution.ScreenSize.VGAtoQVGA(this);
            }
            this.MaximizeBox = !this.MaximizeBox;
            this.MinimizeBox = !this.MinimizeBox;
        }
        private void btnMainmenu_Click(object sender, EventArgs e)
        {
            // A new menu is built on each press, and this form is closed.
            Form frm = new frmMainMenu();
            frm.Show();
            this.Close();
        }

        private void frmPLCcommunication_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F1: btnMainmenu_Click(sender, e); break;
                case Keys.F2: btnClear_Click(sender, e); break;
                case Keys.F4: btnSend_Click(sender, e); break;
            }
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
            this.label2 = new Label();
            this.label3 = new Label();
            this.tbxSubTank = new TextBox();
            this.dataGrid1 = new DataGrid();
            this.btnMainmenu = new Button();
            this.btnClear = new Button();
            this.btnSend = new Button();
            this.label1 = new Label();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            this.label2.Location = new Point(12, 66);
            this.label2.Name = "label2";
            this.label2.Size = new Size(359, 34);
            this.label2.Text = "User :";
            // 
            // label3
            // 
            this.label3.Font = new Font("Tahoma", 15F, FontStyle.Regular);
            this.label3.Location = new Point(12, 100);
            this.label3.Name = "label3";
            this.label3.Size = new Size(117, 34);
            this.label3.Text = "Sub-Tank :";
            // 
            // tbxSubTank
            // 
            this.tbxSubTank.Font = new Font("Tahoma", 20F, FontStyle.Regular);
            this.tbxSubTank.Location = new Point(120, 95);
            this.tbxSubTank.Name = "tbxSubTank";
            this.tbxSubTank.Size = new Size(339, 39);
            this.tbxSubTank.TabIndex = 12;
            // 
            // dataGrid1
            // 
            this.dataGrid1.BackgroundColor = Color.FromArgb(128, 128, 128);
            this.dataGrid1.Location = new Point(12, 140);
            this.dataGrid1.Name = "dataGrid1";
            this.dataGrid1.Size = new Size(447, 335);
            this.dataGrid1.TabIndex = 13;
            // 
            // btnMainmenu
            // 
            this.btnMainmenu.Font = new Font("Tahoma", 11F, FontStyle.Regular);
            this.btnMainmenu.Location = new Point(12, 505);
            this.btnMainmenu.Name = "btnMainmenu";
            this.btnMainmenu.Size = new Size(108, 48);
            this.btnMainmenu.TabIndex = 24;
            this.btnMainmenu.Text = "Main menu[F1]";
            this.btnMainmenu.Click += new EventHandler(this.btnMainmenu_Click);
            // 
            // btnClear
            // 
            this.btnClear.Font = new Font("Tahoma", 11F, FontStyle.Regular);
            this.btnClear.Location = new Point(143, 505);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new Size(108, 48);
            this.btnClear.TabIndex = 25;
            this.btnClear.Text = "Clear[F2]";
            this.btnClear.Click += new EventHandler(this.btnClear_Click);
            // 
            // btnSend
            // 
            this.btnSend.Font = new Font("Tahoma", 11F, FontStyle.Regular);
            this.btnSend.Location = new Point(351, 505);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new Size(108, 48);
            this.btnSend.TabIndex = 26;
            this.btnSend.Text = "Send[F4]";
            this.btnSend.Click += new EventHandler(this.btnSend_Click);
            // 
            // label1
            // 
            this.label1.BackColor = Color.DarkBlue;
            this.label1.Font = new Font("Tahoma", 30F, FontStyle.Regular);
            this.label1.ForeColor = Color.White;
            this.label1.Location = new Point(-3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(480, 61);
            this.label1.Text = "PLC Communication";
            this.label1.TextAlign = ContentAlignment.TopCenter;
            // 
            // frmPLCcommunication
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = Color.Lavender;
            this.ClientSize = new Size(480, 570);
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnMainmenu);
            this.Controls.Add(this.dataGrid1);
            this.Controls.Add(this.tbxSubTank);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.KeyDown += new KeyEventHandler(this.frmPLCcommunication_KeyDown);
            this.Name = "frmPLCcommunication";
            this.Text = "                     ";
            this.Load += new EventHandler(this.frmPLCcommunication_Load);
            this.ResumeLayout(false);
        }
    }
}
