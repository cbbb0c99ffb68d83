/*
 * Main menu that moves between screens: each button builds the chosen form, shows it and closes
 * the menu, and F1 to F4 act as the buttons. Closing the menu does not end the program, because
 * the form passed to Application.Run is the login form; only App close calls Application.Exit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELLAVEL
{
    public class frmMainMenu : Form
    {
        private Button btnCommunication;
        private Button btnHistory;
        private Button btnClosed;
        private Button btnSettings;
        private Label label1;
        private System.ComponentModel.IContainer components = null;

        public frmMainMenu()
        {
            InitializeComponent();
            InitialDataControl();
        }

        private void InitialDataControl()
        {
        }
        private void frmMainMenu_Load(object sender, EventArgs e)
        {
            // Only a primary screen exactly 240 pixels wide sends the form through
            // resolution.ScreenSize.VGAtoQVGA; any other width keeps the designed layout.
            if (Screen.PrimaryScreen.Bounds.Width == 240)
            {
                resolution.ScreenSize.VGAtoQVGA(this);
            }
            // These flip the current values rather than set them, so from the Form defaults of
            // true both end up false.
            this.MaximizeBox = !this.MaximizeBox;
            this.MinimizeBox = !this.MinimizeBox;
        }

        private void btnClosed_Click(object sender, EventArgs e)
        {
            try
            {
                // Exit comes first; Dispose and Close then run on the same form, and any exception
                // from the three steps is dropped by the empty catch.
                Application.Exit();
                this.Dispose();
                this.Close();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Each press builds a new communication form and closes the menu.
        /// </summary>
        private void btnCommunication_Click(object sender, EventArgs e)
        {
            Form frm = new frmPLCcommunication();
            frm.Show();
            this.Close();
        }

        private void btnHistory_Click(object sender, EventArgs e)
        {
            Form frm = new frmHistory();
            frm.Show();
            this.Close();
        }

        private void btnSettings_Click(object sender, EventArgs e)
        {
            Form frm = new frmSettings();
            frm.Show();
            this.Close();
        }

        /// <summary>
        /// The keys named on the buttons do what the buttons do.
        /// </summary>
        private void frmMainMenu_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F1: btnCommunication_Click(sender, e); break;
                case Keys.F2: btnHistory_Click(sender, e); break;
                case Keys.F3: btnSettings_Click(sender, e); break;
                case Keys.F4: btnClosed_Click(sender, e); break;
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
            this.btnCommunication = new Button();
            this.btnHistory = new Button();
            this.btnClosed = new Button();
            this.btnSettings = new Button();
            this.label1 = new Label();
            this.SuspendLayout();
            // 
            // btnCommunication
            // 
            this.btnCommunication.Font = new Font("Tahoma", 25F, FontStyle.Regular);
            this.btnCommunication.Location = new Point(40, 72);
            this.btnCommunication.Name = "btnCommunication";
            this.btnCommunication.Size = new Size(392, 81);
            this.btnCommunication.TabIndex = 13;
            this.btnCommunication.Text = "PLC communication[F1]";
            this.btnCommunication.Click += new EventHandler(this.btnCommunication_Click);
            // 
            // btnHistory
            // 
            this.btnHistory.Font = new Font("Tahoma", 25F, FontStyle.Regular);
            this.btnHistory.Location = new Point(40, 178);
            this.btnHistory.Name = "btnHistory";
            this.btnHistory.Size = new Size(392, 81);
            this.btnHistory.TabIndex = 14;
            this.btnHistory.Text = "History[F2]";
            this.btnHistory.Click += new EventHandler(this.btnHistory_Click);
            // 
            // btnClosed
            // 
            this.btnClosed.Font = new Font("Tahoma", 25F, FontStyle.Regular);
            this.btnClosed.Location = new Point(40, 459);
            this.btnClosed.Name = "btnClosed";
            this.btnClosed.Size = new Size(392, 81);
            this.btnClosed.TabIndex = 15;
            this.btnClosed.Text = "App close[F4]";
            this.btnClosed.Click += new EventHandler(this.btnClosed_Click);
            // 
            // btnSettings
            // 
            this.btnSettings.Font = new Font("Tahoma", 25F, FontStyle.Regular);
            this.btnSettings.Location = new Point(40, 277);
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.Size = new Size(392, 81);
            this.btnSettings.TabIndex = 16;
            this.btnSettings.Text = "Settings[F3]";
            this.btnSettings.Click += new EventHandler(this.btnSettings_Click);
            // 
            // label1
            // 
            this.label1.BackColor = Color.DarkBlue;
            this.label1.Font = new Font("Tahoma", 30F, FontStyle.Regular);
            this.label1.ForeColor = Color.White;
            this.label1.Location = new Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(480, 61);
            this.label1.Text = "Main menu";
            this.label1.TextAlign = ContentAlignment.TopCenter;
            // 
            // frmMainMenu
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = Color.Lavender;
            this.ClientSize = new Size(480, 570);
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnSettings);
            this.Controls.Add(this.btnClosed);
            this.Controls.Add(this.btnHistory);
            this.Controls.Add(this.btnCommunication);
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.KeyDown += new KeyEventHandler(this.frmMainMenu_KeyDown);
            this.Name = "frmMainMenu";
            this.Text = "frmMainMenu";
            this.Load += new EventHandler(this.frmMainMenu_Load);
            this.ResumeLayout(false);
        }
    }
}
