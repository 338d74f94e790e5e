/*
 * Runs NTP time synchronisation on a background thread. Each round reads the server list from app
 * settings, fetches network time, sets the local clock and logs the outcome, then waits Interval
 * seconds or until stopped. Stop uses the event and thread that Run creates, so Run must be called
 * first.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Threading;
using JalteTro.Helper;

namespace JalteTro.TimeSync
{
    /// <summary>
    /// 服务的工作：按间隔从NTP服务器获取时间并修改本机时间
    /// </summary>
    static class Work
    {
        static Thread workThread;
        static ManualResetEvent stopEvent;

        /// <summary>
        /// 启动后台同步线程，立即返回
        /// </summary>
        public static void Run()
        {
            stopEvent = new ManualResetEvent(false);
            workThread = new Thread(SyncLoop);
            workThread.IsBackground = true;
            workThread.Start();
        }
        /// <summary>
        /// 结束等待并停止同步线程
        /// </summary>
        public static void Stop()
        {
            stopEvent.Set();
            workThread.Join();
        }
        /// <summary>
        /// 每轮同步一次时间，然后等待配置的间隔秒数
        /// </summary>
        static void SyncLoop()
        {
            // The do-while syncs once immediately. The WaitOne on stopEvent doubles as the sleep
            // and returns true as soon as Stop sets it, ending the loop mid-interval. Interval is
            // re-parsed every round.
            do
            {
                // Settings are re-read each round, so edits to NTPServers take effect without a
                // restart. For example, " a, ,b" becomes ["a","b"].
                var servers = ConfigurationManager.AppSettings["NTPServers"].Split(',').Select(it => it.Trim()).Where(it => it.Length > 0).ToArray();
                var dt = NTPTimeHelper.GetNetworkTime(servers);
                if (dt.HasValue)
                {
                    var result = NTPTimeHelper.SetLocalMachineTime(dt.Value);
                    LogHelper.WriteLog((result.Key ? "时间同步成功：" : "时间同步失败：") + result.Value);
                }
                else
                {
                    LogHelper.WriteLog("时间同步失败：未能从NTP服务器(" + string.Join(",", servers) + ")获取时间！");
                }
            }
            while (!stopEvent.WaitOne(TimeSpan.FromSeconds(int.Parse(ConfigurationManager.AppSettings["Interval"]))));
        }
    }
}
