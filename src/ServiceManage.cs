/*
 * Installs, removes, queries, starts and stops Windows services. Lookups scan
 * ServiceController.GetServices by case-insensitive name. Start and Stop go through a
 * ServiceController and report a success flag with an error message. Install and UnInstall build
 * sc command lines with quoted arguments and feed them to a hidden cmd.exe through ExecBatCommand.
 * GetServiceFileName reads a service's executable path from the registry.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using System.Linq.Expressions;
using System.Linq;

namespace JalteTro.TimeSync
{
    class ServiceManage
    {
       public static ServiceController[] GetServices()
        {
            return ServiceController.GetServices();
        }
        /// <summary>
        /// 【服务是否存在】
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public static bool ServiceIsExisted(string serviceName)
        { 
            // Matches the name case-insensitively against every installed service.
            return GetServices().Where(it => it.ServiceName.Equals(serviceName, StringComparison.OrdinalIgnoreCase)).Count() > 0;
        }
        /// <summary>
        /// 【返回指定的服务是否存在】
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public static KeyValuePair<bool,ServiceControllerStatus?> Existed(string serviceName)
        {
            // A missing service leaves status null, so the pair is (false, null); a found one
            // gives (true, its current status).
            ServiceControllerStatus? status = GetServices().Where(it => it.ServiceName.Equals(serviceName,StringComparison.OrdinalIgnoreCase)).FirstOrDefault()?.Status;
            return new KeyValuePair<bool, ServiceControllerStatus?>(status.HasValue,status);
        }
        /// <summary>
        /// 执行dos命令
        /// </summary>
        /// <param name="commands">dos命令</param>
        static void ExecBatCommand(string[] commands)
        {
            // Runs the commands in a hidden cmd.exe by writing them to its standard input,
            // followed by exit so the shell terminates. The output is read to the end and
            // discarded, which keeps cmd.exe from blocking on a full pipe before WaitForExit.
            Process pro = new Process();
            pro.StartInfo.FileName = "cmd.exe";
            pro.StartInfo.UseShellExecute = false;
            pro.StartInfo.CreateNoWindow = true;
            pro.StartInfo.RedirectStandardInput = true;
            pro.StartInfo.RedirectStandardOutput = true;
            pro.StartInfo.RedirectStandardError = true;
            pro.Start();

            for (int i = 0; i < commands.Length; i++)
            {
                pro.StandardInput.WriteLine(commands[i]);
                pro.StandardInput.AutoFlush = true;
            }
            pro.StandardInput.WriteLine("exit");

            StreamReader reader = pro.StandardOutput;

            reader.ReadLine();
            while (!reader.EndOfStream)
            {
                reader.ReadLine();
            }
            pro.WaitForExit();
            pro.Close();
        }
        static string QuoteArgument(string value)
        {
            // Removes any double quotes and wraps the rest in quotes, so a value with spaces stays
            // one argument; e.g. a"b c becomes "ab c", and null becomes an empty quoted string.
            return "\"" + (value ?? string.Empty).Replace("\"", string.Empty) + "\"";
        }
        /// <summary>
        /// 服务安装
        /// </summary>
        /// <param name="serviceFileName"></param>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public static KeyValuePair<bool,string> Install(string serviceFileName, string serviceName)
        {
            if (!File.Exists(serviceFileName))
            {
                return new KeyValuePair<bool, string>(false,"服务安装文件不存在！");
            }
            // An empty name falls back to the file name without its extension, e.g. TimeSync.exe
            // gives TimeSync.
            if (string.IsNullOrEmpty(serviceName))
            {
                serviceName = Path.GetFileNameWithoutExtension(serviceFileName);
            }
            // sc needs the space after each binpath= and start= key, and DELAYED-AUTO makes the
            // service start automatically with a delay after boot. True is returned once the
            // command has run, without reading sc's output.
            ExecBatCommand(new string[] { "sc create " + QuoteArgument(serviceName) + " binpath= " + QuoteArgument(serviceFileName) + " start= DELAYED-AUTO" });
            return new KeyValuePair<bool, string>(true, "");
        }
        /// <summary>
        /// 服务卸载
        /// </summary>
        /// <param name="serviceFileName"></param>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public static KeyValuePair<bool,string> UnInstall(string serviceFileName,string serviceName)
        {
            // A given service name takes precedence over the file's name, which is used, as in
            // Install, only if that file exists.
            string serviceToDelete = string.Empty;
            if (File.Exists(serviceFileName))
            {
                serviceToDelete = Path.GetFileNameWithoutExtension(serviceFileName);
            }
            if (!string.IsNullOrEmpty(serviceName))
            {
                serviceToDelete = serviceName;
            }

            // Fails only when there is neither a service name nor an existing file.
            if (string.IsNullOrEmpty(serviceToDelete))
            {
                return new KeyValuePair<bool, string>(false,"卸载失败,不存在指定服务！");
            }

            ExecBatCommand(new string[] { "sc delete " + QuoteArgument(serviceToDelete) });
            return new KeyValuePair<bool, string>(true, "");
        }
        /// <summary>
        /// 根据服务名获取服务路径
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public static string GetServiceFileName(string serviceName)
        {
            try
            {
                string str_path = "";
                try
                {
                    // ImagePath under the service's registry key holds its command line, and its
                    // quotes are stripped. Any failure, such as a missing key leaving key null,
                    // yields an empty string.
                    string path = @"SYSTEM\CurrentControlSet\Services\" + serviceName;
                    using (var key = Registry.LocalMachine.OpenSubKey(path))
                        str_path = key.GetValue("ImagePath").ToString();
                    str_path = str_path.Replace("\"", string.Empty);
                }
                catch (Exception)
                {
                    str_path = "";
                }

                return str_path;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// 启动服务
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public static KeyValuePair<bool, string> Start(string serviceName)
        {
            try
            {
                using (ServiceController service = new ServiceController(serviceName))
                {
                    // Only a Stopped service is started; a service in any other state, including a
                    // pending one, is reported as success with nothing done.
                    if (service.Status == ServiceControllerStatus.Stopped)
                    {
                        service.Start();
                        // Waits up to 30 seconds for Running; a service that never gets there
                        // throws a TimeoutException, reported as failure below.
                        service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                    }
                }
                return new KeyValuePair<bool, string>(true, "");
            }
            catch(Exception e)
            {
                return new KeyValuePair<bool, string>(false,e.Message);
            }
           
        }
        /// <summary>
        /// 停止服务
        /// </summary>
        /// <param name="serviceName"></param>
        public static KeyValuePair<bool, string> Stop(string serviceName)
        {
            try
            {
                using (ServiceController service = new ServiceController(serviceName))
                {
                    if (service.Status == ServiceControllerStatus.Running)
                    {
                        service.Stop();
                        // Unlike the wait in Start, this one has no time limit, so the call blocks
                        // until the service reports Stopped.
                        service.WaitForStatus(ServiceControllerStatus.Stopped);
                    }
                }

                return new KeyValuePair<bool, string>(true, "");
            }
            catch (Exception e)
            {
                return new KeyValuePair<bool, string>(false, e.Message);
            }
        }
    }
}
