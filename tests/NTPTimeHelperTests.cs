using System;
using System.Runtime.InteropServices;
using Xunit;

namespace JalteTro.TimeSync.Tests
{
    public class NTPTimeHelperTests
    {
        [DllImport("libc")] static extern int capget(uint[] header, uint[] data);
        [DllImport("libc")] static extern int capset(uint[] header, uint[] data);

        [Fact]
        public void GetNetworkTime_SkipsUnresolvableServer_AndGivesNow()
        {
            // The unresolvable name must be skipped rather than ending the lookup, so a result
            // within 5 seconds of local time has to come from the loopback server.
            var dt = NTPTimeHelper.GetNetworkTime(new[] { "no-such-host.invalid", "127.0.0.1" });

            Assert.True(dt.HasValue);
            Assert.InRange((dt.Value - DateTime.Now).TotalSeconds, -5, 5);
        }

        [Fact]
        public void GetNetworkTime_NoServerAnswers_GivesNull()
        {
            Assert.Null(NTPTimeHelper.GetNetworkTime("no-such-host.invalid"));
            // An empty server list also yields null rather than an exception.
            Assert.Null(NTPTimeHelper.GetNetworkTime(new string[0]));
        }

        [Fact]
        public void SetLocalMachineTime_ShowsTheTimeSet()
        {
            // The result text keeps milliseconds, so 662 must appear as 662毫秒.
            var result = NTPTimeHelper.SetLocalMachineTime(new DateTime(2026, 12, 13, 13, 19, 51, 662));

            Assert.True(result.Key, result.Value);
            Assert.Equal("2026年12月13日 13时19分51秒662毫秒", result.Value);
        }

        [Fact]
        public void SetLocalMachineTime_WithoutTheTimePrivilege_Fails()
        {
            // Takes CAP_SYS_TIME (25), Linux's system-time privilege, from this thread's effective set for the call.
            uint[] header = { 0x20080522, 0 }, caps = new uint[6];
            // capget fills caps with this thread's capability sets. caps[0] is saved so the
            // finally block can restore it, letting later tests on this thread set the clock
            // again.
            Assert.Equal(0, capget(header, caps));
            var effective = caps[0];
            caps[0] &= ~(1u << 25);
            Assert.Equal(0, capset(header, caps));
            try
            {
                // Lacking the privilege must produce exactly this failure pair, not an exception.
                Assert.Equal(new System.Collections.Generic.KeyValuePair<bool, string>(false, "修改本机时间失败！"), NTPTimeHelper.SetLocalMachineTime(DateTime.Now));
            }
            finally
            {
                caps[0] = effective;
                capset(header, caps);
            }
        }
    }
}
