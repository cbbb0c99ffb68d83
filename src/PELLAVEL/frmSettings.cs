/*
 * A settings form that keeps nine values in a one-row CSV file in the application folder: two
 * check boxes, the terminator combo text, four host IP parts, port and DM. On Load, LoadSettings
 * overwrites the designer defaults when the file exists. Any exception during loading only goes to
 * debug output, so a malformed file can leave the form partly filled. Leaving through the Main
 * menu button or F1 saves the row, shows a new main menu form and closes this one. The column
 * order in LoadSettings and SaveSettings must stay identical.
 */
#region "Import"
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CsvReadWrite;
#endregion

namespace PELLAVEL
{
    #region " frmSettings "
    /// <summary>
    /// frmSettings
    /// </summary>
    public class frmSettings : System.Windows.Forms.Form
    {
        #region " Customize Code "

        #region " Private Variables "

        /// <summary>
        /// One row: illumination, small size QR/DM, terminator, the four Host IP parts, Port, DM.
        /// </summary>
        private static readonly string SettingsPath = Path.Combine(Program.AppFolder, "settings.csv");

        #endregion " Private Variables "

        #region " Public Variables "

        #endregion " Public Variables "

        #region " Private Functions "

        #endregion " Private Functions "

        #region " Public Functions "

        /// <summary>
        /// Fills the controls from settings.csv; with no file the designer's values stand.
        /// </summary>
        internal void LoadSettings()
        {
            if (!File.Exists(SettingsPath)) return;
            using (CsvReader reader = new CsvReader(SettingsPath))
            {
                // Only the first row is read. A row with fewer than nine fields throws on indexing
                // after the earlier controls are already set, and frmSettings_Load catches it.
                List<string> row = reader.ReadRow();
                // bool.Parse accepts "True"/"False" in any case, which matches what bool.ToString
                // writes in SaveSettings. Any other text throws FormatException.
                this.light_check.Checked = bool.Parse(row[0]);
                this.small_check.Checked = bool.Parse(row[1]);
                // ComboBox1 keeps the default drop-down style, so any saved text is shown even if
                // it is not one of the five listed items.
                this.ComboBox1.Text = row[2];
                this.iptext1.Text = row[3];
                this.iptext2.Text = row[4];
                this.iptext3.Text = row[5];
                this.iptext4.Text = row[6];
                this.port_text.Text = row[7];
                this.dm_text.Text = row[8];
            }
        }

        /// <summary>
        /// Writes the controls' values to settings.csv.
        /// </summary>
        internal void SaveSettings()
        {
            // Fields are written in the same index order LoadSettings reads them. Nothing is
            // validated beyond the MaxLength limits of the boxes: 3 for IP parts, 5 for port and
            // DM.
            using (CsvWriter writer = new CsvWriter(SettingsPath))
            {
                writer.WriteRow(new List<string> {
                    this.light_check.Checked.ToString(), this.small_check.Checked.ToString(), this.ComboBox1.Text,
                    this.iptext1.Text, this.iptext2.Text, this.iptext3.Text, this.iptext4.Text,
                    this.port_text.Text, this.dm_text.Text });
            }
        }

        /// <summary>
        /// frmSettings
        /// </summary>
        public frmSettings()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
        }

        #endregion " Public Functions "

        #region " Public Events "

        private void btnMainmenu_Click(object sender, EventArgs e)
        {
            // Saving comes first and is not caught, so a write failure stops the main menu from
            // opening and keeps this form open.
            SaveSettings();
            Form frm = new frmMainMenu();
            frm.Show();
            this.Close();
        }

        private void frmSettings_KeyDown(object sender, KeyEventArgs e)
        {
            // F1 reuses the button handler. KeyPreview is set in InitializeComponent, so the form
            // sees the key even while a text box has focus.
            if (e.KeyCode == Keys.F1) btnMainmenu_Click(sender, e);
        }

        #endregion " Public Events "

        #endregion " Customize Code "

        #region " Designer Generate Code "
        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Form Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmSettings_Load(object sender, System.EventArgs e)
        {
            try
            {

                #region " Control Binding "

                // Loading runs after InitializeComponent has set the defaults, so file values win.
                LoadSettings();
                #endregion " Control Binding "

            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // components stays null unless the designer adds container-owned components, hence
                // the check.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        #region " Get Focus / Lost Focus "

        private void dm_text_GotFocus(object sender, EventArgs e)
        {
        }

        private void dm_text_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void dm_text_LostFocus(object sender, EventArgs e)
        {
        }

        private void port_text_GotFocus(object sender, EventArgs e)
        {
        }

        private void port_text_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void port_text_LostFocus(object sender, EventArgs e)
        {
        }

        private void small_check_CheckStateChanged(object sender, EventArgs e)
        {

        }

        private void light_check_CheckStateChanged(object sender, EventArgs e)
        {

        }

        #endregion " Get Focus / Lost Focus "

        /// <summary>
        /// InitializeComponent
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.dm_text = new System.Windows.Forms.TextBox();
            this.dmno_label = new System.Windows.Forms.Label();
            this.port_text = new System.Windows.Forms.TextBox();
            this.iptext4 = new System.Windows.Forms.TextBox();
            this.iptext3 = new System.Windows.Forms.TextBox();
            this.iptext1 = new System.Windows.Forms.TextBox();
            this.iplabel3 = new System.Windows.Forms.Label();
            this.iplabel2 = new System.Windows.Forms.Label();
            this.iplabel1 = new System.Windows.Forms.Label();
            this.ComboBox1 = new System.Windows.Forms.ComboBox();
            this.Label3 = new System.Windows.Forms.Label();
            this.Label2 = new System.Windows.Forms.Label();
            this.small_check = new System.Windows.Forms.CheckBox();
            this.light_check = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.TextBox1 = new System.Windows.Forms.TextBox();
            this.host_label = new System.Windows.Forms.Label();
            this.portno_label = new System.Windows.Forms.Label();
            this.back_text2 = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.iptext2 = new System.Windows.Forms.TextBox();
            this.btnMainmenu = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.DarkBlue;
            this.label1.Font = new System.Drawing.Font("Tahoma", 30F, System.Drawing.FontStyle.Regular);
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(-3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(480, 61);
            this.label1.Text = "Settings";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // dm_text
            // 
            this.dm_text.BackColor = System.Drawing.Color.White;
            this.dm_text.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.dm_text.Location = new System.Drawing.Point(131, 322);
            this.dm_text.MaxLength = 5;
            this.dm_text.Name = "dm_text";
            this.dm_text.Size = new System.Drawing.Size(115, 29);
            this.dm_text.TabIndex = 129;
            this.dm_text.Text = "11000";
            // 
            // dmno_label
            // 
            this.dmno_label.BackColor = System.Drawing.Color.MintCream;
            this.dmno_label.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.dmno_label.ForeColor = System.Drawing.Color.Black;
            this.dmno_label.Location = new System.Drawing.Point(129, 303);
            this.dmno_label.Name = "dmno_label";
            this.dmno_label.Size = new System.Drawing.Size(57, 25);
            this.dmno_label.Text = "DM";
            // 
            // port_text
            // 
            this.port_text.BackColor = System.Drawing.Color.White;
            this.port_text.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.port_text.Location = new System.Drawing.Point(24, 322);
            this.port_text.MaxLength = 5;
            this.port_text.Name = "port_text";
            this.port_text.Size = new System.Drawing.Size(99, 29);
            this.port_text.TabIndex = 128;
            this.port_text.Text = "8501";
            // 
            // iptext4
            // 
            this.iptext4.BackColor = System.Drawing.Color.White;
            this.iptext4.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.iptext4.Location = new System.Drawing.Point(297, 276);
            this.iptext4.MaxLength = 3;
            this.iptext4.Name = "iptext4";
            this.iptext4.Size = new System.Drawing.Size(75, 29);
            this.iptext4.TabIndex = 127;
            this.iptext4.Text = "10";
            // 
            // iptext3
            // 
            this.iptext3.BackColor = System.Drawing.Color.White;
            this.iptext3.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.iptext3.Location = new System.Drawing.Point(204, 276);
            this.iptext3.MaxLength = 3;
            this.iptext3.Name = "iptext3";
            this.iptext3.Size = new System.Drawing.Size(75, 29);
            this.iptext3.TabIndex = 126;
            this.iptext3.Text = "100";
            // 
            // iptext1
            // 
            this.iptext1.BackColor = System.Drawing.Color.White;
            this.iptext1.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.iptext1.Location = new System.Drawing.Point(24, 274);
            this.iptext1.MaxLength = 3;
            this.iptext1.Name = "iptext1";
            this.iptext1.Size = new System.Drawing.Size(71, 29);
            this.iptext1.TabIndex = 124;
            this.iptext1.Text = "192";
            // 
            // iplabel3
            // 
            this.iplabel3.BackColor = System.Drawing.Color.MintCream;
            this.iplabel3.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.iplabel3.ForeColor = System.Drawing.Color.Black;
            this.iplabel3.Location = new System.Drawing.Point(282, 280);
            this.iplabel3.Name = "iplabel3";
            this.iplabel3.Size = new System.Drawing.Size(45, 25);
            this.iplabel3.Text = ".";
            // 
            // iplabel2
            // 
            this.iplabel2.BackColor = System.Drawing.Color.MintCream;
            this.iplabel2.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.iplabel2.ForeColor = System.Drawing.Color.Black;
            this.iplabel2.Location = new System.Drawing.Point(121, 280);
            this.iplabel2.Name = "iplabel2";
            this.iplabel2.Size = new System.Drawing.Size(45, 25);
            this.iplabel2.Text = ".";
            // 
            // iplabel1
            // 
            this.iplabel1.BackColor = System.Drawing.Color.MintCream;
            this.iplabel1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.iplabel1.ForeColor = System.Drawing.Color.Black;
            this.iplabel1.Location = new System.Drawing.Point(192, 278);
            this.iplabel1.Name = "iplabel1";
            this.iplabel1.Size = new System.Drawing.Size(45, 25);
            this.iplabel1.Text = ".";
            // 
            // ComboBox1
            // 
            this.ComboBox1.Font = new System.Drawing.Font("Tahoma", 15F, System.Drawing.FontStyle.Regular);
            this.ComboBox1.Items.Add("CR");
            this.ComboBox1.Items.Add("CR+LF");
            this.ComboBox1.Items.Add("LF");
            this.ComboBox1.Items.Add("Tab");
            this.ComboBox1.Items.Add("None");
            this.ComboBox1.Location = new System.Drawing.Point(160, 157);
            this.ComboBox1.Name = "ComboBox1";
            this.ComboBox1.Size = new System.Drawing.Size(247, 31);
            this.ComboBox1.TabIndex = 138;
            this.ComboBox1.TabStop = false;
            // 
            // Label3
            // 
            this.Label3.BackColor = System.Drawing.Color.MintCream;
            this.Label3.Font = new System.Drawing.Font("Tahoma", 15F, System.Drawing.FontStyle.Regular);
            this.Label3.Location = new System.Drawing.Point(24, 157);
            this.Label3.Name = "Label3";
            this.Label3.Size = new System.Drawing.Size(130, 32);
            this.Label3.Text = "terminater";
            this.Label3.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // Label2
            // 
            this.Label2.BackColor = System.Drawing.Color.MintCream;
            this.Label2.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.Label2.Location = new System.Drawing.Point(26, 83);
            this.Label2.Name = "Label2";
            this.Label2.Size = new System.Drawing.Size(133, 20);
            this.Label2.Text = "Read setting";
            this.Label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // small_check
            // 
            this.small_check.Font = new System.Drawing.Font("Tahoma", 15F, System.Drawing.FontStyle.Regular);
            this.small_check.Location = new System.Drawing.Point(192, 108);
            this.small_check.Name = "small_check";
            this.small_check.Size = new System.Drawing.Size(245, 20);
            this.small_check.TabIndex = 136;
            this.small_check.TabStop = false;
            this.small_check.Text = "small size QR/DM";
            // 
            // light_check
            // 
            this.light_check.Font = new System.Drawing.Font("Tahoma", 15F, System.Drawing.FontStyle.Regular);
            this.light_check.Location = new System.Drawing.Point(29, 108);
            this.light_check.Name = "light_check";
            this.light_check.Size = new System.Drawing.Size(157, 20);
            this.light_check.TabIndex = 135;
            this.light_check.TabStop = false;
            this.light_check.Text = "illumination";
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.MintCream;
            this.label4.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.label4.Location = new System.Drawing.Point(18, 225);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(127, 20);
            this.label4.Text = "Comm setting";
            this.label4.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // TextBox1
            // 
            this.TextBox1.BackColor = System.Drawing.Color.MintCream;
            this.TextBox1.Enabled = false;
            this.TextBox1.Location = new System.Drawing.Point(18, 92);
            this.TextBox1.Multiline = true;
            this.TextBox1.Name = "TextBox1";
            this.TextBox1.ReadOnly = true;
            this.TextBox1.Size = new System.Drawing.Size(435, 119);
            this.TextBox1.TabIndex = 137;
            this.TextBox1.TabStop = false;
            // 
            // host_label
            // 
            this.host_label.BackColor = System.Drawing.Color.MintCream;
            this.host_label.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.host_label.ForeColor = System.Drawing.Color.Black;
            this.host_label.Location = new System.Drawing.Point(21, 251);
            this.host_label.Name = "host_label";
            this.host_label.Size = new System.Drawing.Size(112, 23);
            this.host_label.Text = "Host IP";
            // 
            // portno_label
            // 
            this.portno_label.BackColor = System.Drawing.Color.MintCream;
            this.portno_label.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.portno_label.ForeColor = System.Drawing.Color.Black;
            this.portno_label.Location = new System.Drawing.Point(22, 303);
            this.portno_label.Name = "portno_label";
            this.portno_label.Size = new System.Drawing.Size(57, 25);
            this.portno_label.Text = "Port";
            // 
            // back_text2
            // 
            this.back_text2.BackColor = System.Drawing.Color.MintCream;
            this.back_text2.Enabled = false;
            this.back_text2.Location = new System.Drawing.Point(13, 233);
            this.back_text2.Multiline = true;
            this.back_text2.Name = "back_text2";
            this.back_text2.ReadOnly = true;
            this.back_text2.Size = new System.Drawing.Size(440, 180);
            this.back_text2.TabIndex = 134;
            this.back_text2.TabStop = false;
            // 
            // label6
            // 
            this.label6.BackColor = System.Drawing.Color.MintCream;
            this.label6.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Location = new System.Drawing.Point(100, 282);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(45, 25);
            this.label6.Text = ".";
            // 
            // iptext2
            // 
            this.iptext2.BackColor = System.Drawing.Color.White;
            this.iptext2.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.iptext2.Location = new System.Drawing.Point(114, 274);
            this.iptext2.MaxLength = 3;
            this.iptext2.Name = "iptext2";
            this.iptext2.Size = new System.Drawing.Size(75, 29);
            this.iptext2.TabIndex = 148;
            this.iptext2.Text = "168";
            // 
            // btnMainmenu
            // 
            this.btnMainmenu.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.btnMainmenu.Location = new System.Drawing.Point(12, 485);
            this.btnMainmenu.Name = "btnMainmenu";
            this.btnMainmenu.Size = new System.Drawing.Size(108, 48);
            this.btnMainmenu.TabIndex = 149;
            this.btnMainmenu.Text = "Main menu[F1]";
            this.btnMainmenu.Click += new System.EventHandler(this.btnMainmenu_Click);
            // 
            // frmSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.Lavender;
            this.ClientSize = new System.Drawing.Size(478, 545);
            this.ControlBox = false;
            this.Controls.Add(this.btnMainmenu);
            this.Controls.Add(this.iptext2);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.dm_text);
            this.Controls.Add(this.dmno_label);
            this.Controls.Add(this.port_text);
            this.Controls.Add(this.iptext4);
            this.Controls.Add(this.iptext3);
            this.Controls.Add(this.iptext1);
            this.Controls.Add(this.iplabel3);
            this.Controls.Add(this.iplabel2);
            this.Controls.Add(this.iplabel1);
            this.Controls.Add(this.ComboBox1);
            this.Controls.Add(this.Label3);
            this.Controls.Add(this.Label2);
            this.Controls.Add(this.small_check);
            this.Controls.Add(this.light_check);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.TextBox1);
            this.Controls.Add(this.host_label);
            this.Controls.Add(this.portno_label);
            this.Controls.Add(this.back_text2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmSettings_KeyDown);
            this.Name = "frmSettings";
            this.Text = "frmSettings";
            this.Load += new System.EventHandler(frmSettings_Load);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label label1;
        /// <summary>
        /// The input controls are internal, so other code in the assembly can read or set the
        /// values directly.
        /// </summary>
        internal System.Windows.Forms.TextBox dm_text;
        internal System.Windows.Forms.Label dmno_label;
        internal System.Windows.Forms.TextBox port_text;
        internal System.Windows.Forms.TextBox iptext4;
        internal System.Windows.Forms.TextBox iptext3;
        internal System.Windows.Forms.TextBox iptext1;
        internal System.Windows.Forms.Label iplabel3;
        internal System.Windows.Forms.Label iplabel2;
        internal System.Windows.Forms.Label iplabel1;
        internal System.Windows.Forms.ComboBox ComboBox1;
        internal System.Windows.Forms.Label Label3;
        internal System.Windows.Forms.Label Label2;
        internal System.Windows.Forms.CheckBox small_check;
        internal System.Windows.Forms.CheckBox light_check;
        internal System.Windows.Forms.Label label4;
        internal System.Windows.Forms.TextBox TextBox1;
        internal System.Windows.Forms.Label host_label;
        internal System.Windows.Forms.Label portno_label;
        internal System.Windows.Forms.TextBox back_text2;
        internal System.Windows.Forms.Label label6;
        internal System.Windows.Forms.TextBox iptext2;
        private System.Windows.Forms.Button btnMainmenu;
        #endregion
    }
    #endregion
}
