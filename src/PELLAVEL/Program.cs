using System;
using System.Windows.Forms;
using PELLAVEL.Properties;

namespace PELLAVEL
{
    static class Program
    {

        [MTAThread]
        static void Main()
        {
           
            // The message loop ends when the login form closes or Application.Exit is called.
            Application.Run(new frmLogin());
        }
    }
}
