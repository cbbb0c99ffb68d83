/*
 * Reads rows of the UserLogin table into DataTables. Each call builds its own connection from
 * Database.Instance.getConnectionString() and its own command. It then lets a SqlDataAdapter fill
 * a new DataTable; the adapter opens and closes the connection around the query. Any failure
 * reaches the caller as an ArgumentException that carries only the original message. No state is
 * kept between calls.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace PELLAVEL.Data.DataAccess
{
    public class GetAccess
    {
        public static GetAccess Instance
        {
            // Every access creates a new object, so callers share nothing through Instance.
            get { return new GetAccess(); }
        }

        public DataTable getAllUser()
        {
            SqlConnection conn = new SqlConnection();
            SqlCommand cmd = new SqlCommand();
            DataTable dt = new DataTable();

            conn.ConnectionString = Database.Instance.getConnectionString();

            using (SqlDataAdapter ada = new SqlDataAdapter())
            {
                try
                {
                    cmd.Connection = conn;

                    StringBuilder sb = new StringBuilder();
                    sb.Append(" select * from UserLogin ");

                    cmd.CommandText = sb.ToString();

                    ada.SelectCommand = cmd;
                    // Fill opens the still-closed connection, runs the query and closes the
                    // connection again, so no explicit Open or Close is needed here.
                    ada.Fill(dt);
                }
                catch (Exception e)
                {
                    // The original exception type and stack are replaced; callers see only
                    // ArgumentException with the same message text.
                    throw new ArgumentException(e.Message);
                }
            }
            return dt;
        }

        public DataTable getUserPass(string _username, string _password)
        {
            SqlConnection conn = new SqlConnection();
            SqlCommand cmd = new SqlCommand();
            DataTable dt = new DataTable();

            conn.ConnectionString = Database.Instance.getConnectionString();

            using (SqlDataAdapter ada = new SqlDataAdapter())
            {
                try
                {
                    cmd.Connection = conn;

                    StringBuilder sb = new StringBuilder();
                    sb.Append(" select * from UserLogin ");
                    sb.Append("  where ");
                    sb.Append("  Username = @UserName ");
                    sb.Append("  and PassWord = @Password ");
                    // Only active accounts match; a wrong name, a wrong password or an inactive
                    // user all give an empty table rather than an exception.
                    sb.Append("  and Active = 1  ");

                    cmd.CommandText = sb.ToString();

                    // Both values are trimmed, so " bob " matches "bob". A null argument throws
                    // inside the try and surfaces as ArgumentException.
                    cmd.Parameters.AddWithValue("@UserName", _username.Trim());
                    cmd.Parameters.AddWithValue("@Password", _password.Trim());

                    ada.SelectCommand = cmd;
                    ada.Fill(dt);
                }
                catch (Exception e)
                {
                    throw new ArgumentException(e.Message);
                }
            }
            return dt;
        }
    }

}
