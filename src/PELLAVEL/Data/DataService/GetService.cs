using System.Data.SqlClient;
using System.Windows.Forms;

namespace PELLAVEL.Data.DataService
{
    public class GetService
    {
        /// <summary>
        /// Each read of Instant builds a new GetService; nothing is cached.
        /// </summary>
        public static GetService Instant { get { return new GetService(); } }
    }
}
