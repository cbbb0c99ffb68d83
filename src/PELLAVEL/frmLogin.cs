/*
 * Presents a login screen that fills a user-name drop-down from the data layer and checks the
 * chosen name and typed password when the button is clicked. The constructor must run
 * InitializeComponent before InitialDataControl, because the latter adds items to the combo box
 * the former creates. On a match the stored name is copied into the public userName field, a
 * main-menu form is shown, and this form is hidden rather than closed. On no match a red error
 * label appears and focus returns to the password box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using PELLAVEL.Data.DataAccess;
using resolution;

namespace PELLAVEL
{
	/// <summary>
	/// Login form.
	/// </summary>
	public class frmLogin : System.Windows.Forms.Form
	{
        private System.Windows.Forms.Button btnLogin;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbxPassword;
        private System.Windows.Forms.ComboBox cbUserName;
        private System.Windows.Forms.Label label1;
         private System.Windows.Forms.Label lblError;
         /// <summary>
         /// Empty until a login succeeds; it then holds the trimmed UserName of the first matching
         /// row.
         /// </summary>
         public String userName = String.Empty;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public frmLogin()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            InitialDataControl();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
                    components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        private void InitialDataControl()
        {
            // Each row's UserName is trimmed before it is added, so trailing spaces do not show in
            // the list; an empty table leaves the list empty.
            DataTable dt = GetAccess.Instance.getAllUser();

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow item in dt.Rows)
                {
                    this.cbUserName.Items.Add(item["UserName"].ToString().Trim());
                }
            }
        }
		#region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnLogin = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tbxPassword = new System.Windows.Forms.TextBox();
            this.cbUserName = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblError = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnLogin
            // 
            this.btnLogin.Font = new System.Drawing.Font("Tahoma", 25F, System.Drawing.FontStyle.Regular);
            this.btnLogin.Location = new System.Drawing.Point(20, 461);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(434, 71);
            this.btnLogin.TabIndex = 12;
            this.btnLogin.Text = "Log in";
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Tahoma", 30F, System.Drawing.FontStyle.Regular);
            this.label3.Location = new System.Drawing.Point(20, 219);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(308, 49);
            this.label3.Text = "Password";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 30F, System.Drawing.FontStyle.Regular);
            this.label2.Location = new System.Drawing.Point(20, 85);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(216, 45);
            this.label2.Text = "User Name";
            // 
            // tbxPassword
            // 
            this.tbxPassword.Font = new System.Drawing.Font("Tahoma", 35F, System.Drawing.FontStyle.Regular);
            this.tbxPassword.Location = new System.Drawing.Point(20, 271);
            this.tbxPassword.Name = "tbxPassword";
            this.tbxPassword.PasswordChar = '*';
            this.tbxPassword.Size = new System.Drawing.Size(434, 63);
            this.tbxPassword.TabIndex = 11;
            // 
            // cbUserName
            // 
            this.cbUserName.Font = new System.Drawing.Font("Tahoma", 38F, System.Drawing.FontStyle.Regular);
            this.cbUserName.Location = new System.Drawing.Point(20, 136);
            this.cbUserName.Name = "cbUserName";
            this.cbUserName.Size = new System.Drawing.Size(434, 68);
            this.cbUserName.TabIndex = 10;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.DarkBlue;
            this.label1.Font = new System.Drawing.Font("Tahoma", 30F, System.Drawing.FontStyle.Regular);
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(480, 61);
            this.label1.Text = "User Login";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblError
            // 
            this.lblError.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Regular);
            this.lblError.ForeColor = System.Drawing.Color.Red;
            this.lblError.Location = new System.Drawing.Point(57, 424);
            this.lblError.Name = "lblError";
            this.lblError.Size = new System.Drawing.Size(354, 34);
            this.lblError.Text = "Password is not correct";
            this.lblError.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblError.Visible = false;
            // 
            // frmLogin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.Lavender;
            this.ClientSize = new System.Drawing.Size(480, 570);
            this.ControlBox = false;
            this.Controls.Add(this.lblError);
            this.Controls.Add(this.btnLogin);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tbxPassword);
            this.Controls.Add(this.cbUserName);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmLogin";
            this.Text = "frmLogin";
            this.Load += new System.EventHandler(this.frmLogin_Load);
            this.ResumeLayout(false);
        }
        #endregion

        private void frmLogin_Load(object sender, EventArgs e)
		{
            // Only a primary screen exactly 240 pixels wide triggers the rescale of this layout.
            if (Screen.PrimaryScreen.Bounds.Width == 240)
            {
                ScreenSize.VGAtoQVGA(this);
            }
            // These lines toggle rather than set, so each Load flips the current values of both
            // boxes.
            this.MaximizeBox = !this.MaximizeBox;
            this.MinimizeBox = !this.MinimizeBox;
		}

        private void btnLogin_Click(object sender, EventArgs e)
        {
            if (this.cbUserName.Text == String.Empty)
            {
                MessageBox.Show("Please Select Username");
                return;
            }
            if (this.tbxPassword.Text.Trim() == String.Empty)
            {
                MessageBox.Show("Please Input Password");
                return;
            }

            // Name and password are both trimmed before the lookup, so leading or trailing spaces
            // in the password are ignored.
            DataTable dt = GetAccess.Instance.getUserPass(this.cbUserName.Text.Trim(), this.tbxPassword.Text.Trim());

            if (dt.Rows.Count > 0)
            {
                userName = dt.Rows[0]["UserName"].ToString().Trim();
                Form frmMenu = new PELLAVEL.frmMainMenu();

                frmMenu.Show();
                this.Hide();
            }
            else
            {
                this.lblError.Visible = true;
                this.tbxPassword.Focus();
            }
        }
	}
}
