using System;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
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
            using (SqlConnection conn = new SqlConnection(Database.Instant.getConnectionString()))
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

        public static T OpenForm<T>() where T : Form
        {
            return Application.OpenForms.OfType<T>().SingleOrDefault();
        }

        public static void CloseForms()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
            {
                form.Dispose();
            }
        }

        public static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }
    }
}
