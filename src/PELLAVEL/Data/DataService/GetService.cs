using System.Data.SqlClient;
using System.Windows.Forms;

namespace PELLAVEL.Data.DataService
{
    public class GetService
    {
        /// <summary>
        /// Each read of Instance builds a new GetService; nothing is cached.
        /// </summary>
        public static GetService Instance { get { return new GetService(); } }
    }
}
