/*
 * Fetches the current time from NTP servers over UDP and sets the Windows local clock.
 * GetNetworkTime starts one background thread per server. Each thread sends a 48-byte request to
 * port 123, converts the reply's transmit timestamp to local time and stores it in a dictionary
 * shared under a lock. The caller polls until one result arrives or every thread has ended, then
 * leaves any remaining threads to be aborted. SetLocalMachineTime copies a DateTime into the
 * SYSTEMTIME struct, passes it to the Kernel32 SetLocalTime import and reports success or the
 * failure text as a pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace JalteTro.TimeSync
{
     class NTPTimeHelper
    {
        /// <summary>
        /// 从指定的NTP服务器获取并发请求获取时间
        /// </summary>
        /// <param name="NTPServer"></param>
        /// <returns></returns>
        public static DateTime? GetNetworkTime(string NTPServer)
        {
            // Wraps the single server in a one-element array, so it gets the same per-thread
            // timeout and null-on-failure result as the array overload.
            return GetNetworkTime(new string[] { NTPServer });
        }
        /// <summary>
        /// 从指定的多个最新NTP服务器阻塞获取并发请求获取到数据时间
        /// </summary>
        /// <param name="NTPServers"></param>
        /// <returns></returns>
        public static DateTime? GetNetworkTime(string[] NTPServers)
        {
            // oLocker guards dic, which each worker thread writes and the calling thread reads;
            // list holds every started thread so the caller and the abort thread can test IsAlive.
            object oLocker = new object();
            Dictionary<Thread, DateTime> dic = new Dictionary<Thread, DateTime>();
            List<Thread> list = new List<Thread>();
            foreach (var ntpServer in NTPServers)
            {
                // Each thread receives itself as its start argument and uses it as its dictionary
                // key. Any exception, from DNS, the socket or the receive timeout, is swallowed,
                // so a failing server simply adds no entry.
                Thread thread = new Thread(obj =>
                {
                    var th = obj as Thread;
                    if (th != null)
                    {
                        System.Net.Sockets.Socket socket = null;
                        try
                        {
                            // The request is a 48-byte NTP packet that is zero except for its
                            // first header byte, and the same buffer is reused to receive the
                            // reply.
                            byte[] ntpData = new byte[48];

                            ntpData[0] = 0x1B;
                            // Only the first address DNS returns is tried; the socket is IPv4, so
                            // an IPv6 first address makes Connect throw into the catch.
                            var iPEndPoint = new System.Net.IPEndPoint(System.Net.Dns.GetHostEntry(ntpServer).AddressList[0], 123);
                            socket = new System.Net.Sockets.Socket(
                                System.Net.Sockets.AddressFamily.InterNetwork, 
                                System.Net.Sockets.SocketType.Dgram, 
                                System.Net.Sockets.ProtocolType.Udp); 
                            socket.Connect(iPEndPoint);
                            // The 3000 ms limit bounds only Receive: an unanswered request makes
                            // Receive throw after 3 seconds, and the thread ends without a result.
                            socket.ReceiveTimeout = 3000;
                            socket.Send(ntpData);
                            socket.Receive(ntpData);
                            socket.Close();
                            // Bytes 40 to 47 of the reply are the server's transmit timestamp, a
                            // 32-bit seconds count since the epoch built below and a 32-bit binary
                            // fraction, both big-endian, so on a little-endian host each half is
                            // byte-swapped.
                            ulong intPart = BitConverter.ToUInt32(ntpData, 40), fractPart = BitConverter.ToUInt32(ntpData, 44);

                            intPart = SwapEndianness(intPart);
                            fractPart = SwapEndianness(fractPart);

                            // The fraction is scaled by multiplying by 1000 before dividing by
                            // 2^32, which keeps precision and cannot overflow a ulong; e.g.
                            // intPart 2 and fractPart 0x80000000 give 2000 + 500 = 2500 ms.
                            var milliseconds = (intPart * 1000ul) + ((fractPart * 1000ul) / 0x100000000L);

                            var serverTime = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                            serverTime = serverTime.AddMilliseconds(milliseconds);
                            // Returned as local time, the same kind of time that
                            // SetLocalMachineTime writes to the clock.
                            var threadDt = serverTime.ToLocalTime();

                            lock (oLocker)
                                dic.Add(th, threadDt);
                        }
                        catch { socket?.Close(); }
                    }
                });
                thread.IsBackground = true;
                list.Add(thread);
                thread.Start(thread);
            }

            // Polls every millisecond until some thread has stored a time or no thread is still
            // alive; with an empty server array the loop is skipped and null is returned.
            while (list.Where(it => it.IsAlive).Count() > 0)
            {
                lock (oLocker)
                {
                    if (dic.Count > 0)
                        break;
                }
                Thread.Sleep(1);
            }
            // A background thread keeps aborting every still-alive worker until none remains, so
            // the caller returns without waiting for slower servers.
            Thread checkThread = new Thread
            (() =>
            {
                Thread[] runningThreads;
                while((runningThreads = list.Where(it => it.IsAlive).ToArray()).Count() > 0)
                {
                    foreach(Thread threadToAbort in runningThreads)
                    {
                        threadToAbort.Abort();
                    }
                }
            });
            checkThread.IsBackground = true;
            checkThread.Start();

            if (dic.Count > 0)
            {
                lock (oLocker)
                {
                    // Only one result is returned, the first entry dic enumerates; times from any
                    // other servers that answered are ignored.
                    return dic.FirstOrDefault().Value;
                }
            }
            return null;
        }
        /// <summary>
        /// 使得低位高位互换
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static uint SwapEndianness(ulong x)
        {
            // Reverses the order of the four low bytes and drops any higher bits, e.g. 0x11223344
            // becomes 0x44332211.
            return (uint)(((x & 0x000000ff) << 24) +
                           ((x & 0x0000ff00) << 8) +
                           ((x & 0x00ff0000) >> 8) +
                           ((x & 0xff000000) >> 24));
        }

        /// <summary>
        /// 修改本机时间
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static KeyValuePair<bool,string> SetLocalMachineTime(DateTime dt)
        {
            // SetLocalTime returns false when the clock was not changed, e.g. without the
            // system-time privilege.
            try
            {
                SYSTEMTIME st = new SYSTEMTIME();
                st.FromDateTime(dt);
                if (!Win32API.SetLocalTime(ref st))
                    return new KeyValuePair<bool, string>(false, "修改本机时间失败！");
                // On success the message is the applied time formatted as a Chinese-style date
                // string down to milliseconds.
                return new KeyValuePair<bool, string>(true, dt.ToString("yyyy年MM月dd日 HH时mm分ss秒fff毫秒"));
            }
            catch (Exception e)
            {
                return new KeyValuePair<bool, string>(false, e.Message);
            }
        }
        /// <summary>
        /// Field order mirrors the Win32 SYSTEMTIME layout that SetLocalTime reads and GetLocalTime
        /// fills, so the fields must stay in this order.
        /// </summary>
        internal struct SYSTEMTIME
        {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMilliseconds;
            public void FromDateTime(DateTime time)
            {
                wYear = (ushort)time.Year;
                wMonth = (ushort)time.Month;
                // DayOfWeek counts from Sunday as 0, the same numbering SYSTEMTIME uses.
                wDayOfWeek = (ushort)time.DayOfWeek;
                wDay = (ushort)time.Day;
                wHour = (ushort)time.Hour;
                wMinute = (ushort)time.Minute;
                wSecond = (ushort)time.Second;
                wMilliseconds = (ushort)time.Millisecond;
            }
            public DateTime ToDateTime()
            {
                // wDayOfWeek is ignored, and the result has DateTimeKind Unspecified.
                return new DateTime(wYear, wMonth, wDay, wHour, wMinute, wSecond, wMilliseconds);
            }
            public static DateTime ToDateTime(SYSTEMTIME time)
            {
                return time.ToDateTime();
            }
        }
        internal class Win32API
        {
            [System.Runtime.InteropServices.DllImport("Kernel32.dll")]
            public static extern bool SetLocalTime(ref SYSTEMTIME Time);
            [System.Runtime.InteropServices.DllImport("Kernel32.dll")]
            public static extern void GetLocalTime(ref SYSTEMTIME Time);
        }
    }
}
