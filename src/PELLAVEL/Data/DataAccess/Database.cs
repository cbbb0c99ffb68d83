using System.Data.SqlClient;
namespace PELLAVEL.Data.DataAccess
{    
    public class Database
    {
        /// <summary>
        /// Each read of Instant builds a new Database; nothing is cached.
        /// </summary>
        public static Database Instant { get { return new Database(); } }
        public string getConnectionString()
        {
            return "Data Source=203.0.113.10,1433;Initial Catalog=NMBDB;User Id=sa;Password=YOUR_PASSWORD;";
        }
    }
}
