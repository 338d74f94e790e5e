/*
 * Queues timestamped log lines from any thread and lets one lazily started background thread
 * append them in batches to a per-day file in a Log folder beside the application. The queue, the
 * writer-thread reference and the exit flag are all guarded by one lock object, and Monitor.Pulse
 * wakes the writer. ExitThread flushes whatever is still queued and joins the writer, and a later
 * WriteLog starts a new writer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace JalteTro.Helper
{
    /// <summary>
    /// 日志帮助类：日志先进入队列，由后台线程按天写入程序目录下的Log文件夹
    /// </summary>
    static class LogHelper
    {
        static readonly object oLocker = new object();
        static readonly Queue<string> queue = new Queue<string>();
        static Thread writeThread;
        static bool exiting;

        /// <summary>
        /// 写日志（加上当前时间后放入队列）
        /// </summary>
        /// <param name="message"></param>
        public static void WriteLog(string message)
        {
            lock (oLocker)
            {
                // The timestamp is taken at enqueue time, so each line records when it was logged
                // even if the writer falls behind.
                queue.Enqueue(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message);
                // The writer is created inside the lock, so two concurrent first calls start only
                // one thread. Clearing exiting lets logging resume after an ExitThread.
                if (writeThread == null)
                {
                    exiting = false;
                    writeThread = new Thread(WriteQueue);
                    writeThread.IsBackground = true;
                    writeThread.Start();
                }
                Monitor.Pulse(oLocker);
            }
        }
        /// <summary>
        /// 写完队列中剩余的日志并结束写日志线程
        /// </summary>
        public static void ExitThread()
        {
            Thread thread;
            lock (oLocker)
            {
                thread = writeThread;
                writeThread = null;
                exiting = true;
                Monitor.Pulse(oLocker);
            }
            thread?.Join();
        }
        /// <summary>
        /// 后台线程：把队列中的日志追加到当天的日志文件
        /// </summary>
        static void WriteQueue()
        {
            var logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            Directory.CreateDirectory(logPath);
            while (true)
            {
                string[] lines;
                lock (oLocker)
                {
                    // The condition is re-checked after every Wait, so a pulse that finds an empty
                    // queue just waits again. The writer returns only once exiting is set and the
                    // queue is empty, which flushes pending lines first.
                    while (queue.Count == 0 && !exiting)
                        Monitor.Wait(oLocker);
                    if (queue.Count == 0)
                        return;
                    lines = queue.ToArray();
                    queue.Clear();
                }
                // The file name is chosen when a batch is written, so lines queued before midnight
                // but written after it land in the new day's file. Writing happens outside the
                // lock, so callers never wait on disk I/O.
                File.AppendAllLines(Path.Combine(logPath, DateTime.Now.ToString("yyyyMMdd") + ".log"), lines);
            }
        }
    }
}
