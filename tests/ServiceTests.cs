/*
 * Drives the service's protected OnStart and OnStop through a subclass. It then checks that the
 * last line of today's log reports a successful sync to a time near now.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace JalteTro.TimeSync.Tests
{
    public class ServiceTests
    {
        class TestTimeSync : TimeSync
        {
            public void StartAndStop()
            {
                OnStart(new string[0]);
                OnStop();
            }
        }

        [Fact]
        public void Service_SetsTheTimeFromNtp_AndLogsIt()
        {
            new TestTimeSync().StartAndStop();

            var log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", DateTime.Now.ToString("yyyyMMdd") + ".log");
            var line = File.ReadAllLines(log).Last();
            const string success = "时间同步成功：";
            Assert.Contains(success, line);
            // The text after the success marker is parsed with the same format that the result
            // message uses. The invariant culture keeps the parse independent of the machine's
            // locale.
            var setTime = DateTime.ParseExact(line.Substring(line.IndexOf(success) + success.Length), "yyyy年MM月dd日 HH时mm分ss秒fff毫秒", CultureInfo.InvariantCulture);
            Assert.InRange((setTime - DateTime.Now).TotalSeconds, -5, 5);
        }
    }
}
