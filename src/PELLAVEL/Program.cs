using System;
using System.IO;
using System.Windows.Forms;
using PELLAVEL.Properties;

namespace PELLAVEL
{
    static class Program
    {
        /// <summary>
        /// The folder of PELLAVEL.exe, found as LogWriter finds it: the program's files lie beside it.
        /// </summary>
        internal static readonly string AppFolder = Path.GetDirectoryName(typeof(Program).Assembly.GetModules()[0].FullyQualifiedName);

        [MTAThread]
        static void Main()
        {
           
            // The message loop ends when the login form closes or Application.Exit is called.
            Application.Run(new frmLogin());
        }
    }
}
