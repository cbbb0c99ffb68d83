using System.Configuration;
using System.Data.SqlClient;
namespace PELLAVEL.Data.DataAccess
{    
    public class Database
    {
        /// <summary>
        /// Each read of Instance builds a new Database; nothing is cached.
        /// </summary>
        public static Database Instance { get { return new Database(); } }
        public string getConnectionString()
        {
            return ConfigurationManager.ConnectionStrings["NMBDB"].ConnectionString;
        }
    }
}
