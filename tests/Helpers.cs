using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using PELLAVEL;
using PELLAVEL.Data.DataAccess;

namespace Tests
{
    /// <summary>
    /// What the tests share: the users of the SQL Server stand-in, and the forms left open.
    /// </summary>
    static class Helpers
    {
        public static void SetUsers(params string[][] users)
        {
            using (SqlConnection conn = new SqlConnection(Database.Instance.getConnectionString()))
            {
                conn.Open();
                new SqlCommand("DELETE FROM UserLogin", conn).ExecuteNonQuery();
                foreach (string[] user in users)
                {
                    SqlCommand insert = new SqlCommand("INSERT INTO UserLogin (UserName, PassWord, Active) VALUES (@name, @password, @active)", conn);
                    insert.Parameters.AddWithValue("@name", user[0]);
                    insert.Parameters.AddWithValue("@password", user[1]);
                    insert.Parameters.AddWithValue("@active", int.Parse(user[2]));
                    insert.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Settings that point the PLC screen at 127.0.0.1.
        /// </summary>
        public static void WriteSettings(int port, string dm)
        {
            File.WriteAllText(Path.Combine(Program.AppFolder, "settings.csv"), "False,False,CR,127,0,0,1," + port + "," + dm + "\r\n");
        }

        /// <summary>
        /// The one shown form of that type, or null; the login form stays open, hidden.
        /// </summary>
        public static T OpenForm<T>() where T : Form
        {
            return Application.OpenForms.OfType<T>().SingleOrDefault(form => form.Visible);
        }

        public static frmMainMenu LogIn(string user, string password)
        {
            frmLogin login = new frmLogin();
            login.Show();
            login.Controls["cbUserName"].Text = user;
            login.Controls["tbxPassword"].Text = password;
            ((Button)login.Controls["btnLogin"]).PerformClick();
            return OpenForm<frmMainMenu>();
        }

        public static void Click(Form form, string button)
        {
            ((Button)form.Controls[button]).PerformClick();
        }

        /// <summary>
        /// A key pressed while a control of the form has the focus, as the terminal's keypad sends it.
        /// </summary>
        public static void PressKey(Form form, Keys key)
        {
            Control focused = form.Controls[0];
            Message message = Message.Create(focused.Handle, 0x0100, (IntPtr)key, IntPtr.Zero);
            typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(focused, new object[] { message });
        }

        public static void CloseForms()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
            {
                form.Dispose();
            }
        }

        /// <summary>
        /// Runs the action, pressing OK on each message box it shows; gives the boxes' texts. The
        /// action runs on a thread of its own, whose message queue no earlier Application.Exit ended.
        /// </summary>
        public static string[] ConfirmingMessageBoxes(Action action)
        {
            List<string> texts = new List<string>();
            Thread thread = new Thread(() =>
            {
                using (Timer timer = new Timer { Interval = 50 })
                {
                    timer.Tick += delegate
                    {
                        foreach (Form box in Application.OpenForms.Cast<Form>().Where(form => form.Modal).ToArray())
                        {
                            texts.Add((string)Field(box, "msgbox_text"));
                            box.Close();
                        }
                    };
                    timer.Start();
                    action();
                }
            });
            thread.Start();
            thread.Join();
            return texts.ToArray();
        }

        public static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }
    }
}
