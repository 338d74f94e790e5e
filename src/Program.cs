/*
 * Chooses how the executable runs: as the TimeSync Windows service or as the frmTimeSync window
 * application.
 */
using System;
using System.Windows.Forms;
using System.ServiceProcess;
using JalteTro.Helper;
using System.IO;

namespace JalteTro.TimeSync
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            var curPath = Environment.CurrentDirectory;
            // GetDirectoryName strips the trailing separator from BaseDirectory so it can equal
            // CurrentDirectory; any other working directory is treated as a start by the service
            // controller.
            var execPath = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory);
            if (curPath != execPath)
                ServiceBase.Run(new TimeSync());
            else
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new frmTimeSync());
            }
        }
    }
}
