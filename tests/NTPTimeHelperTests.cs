using System;
using Xunit;

namespace JalteTro.TimeSync.Tests
{
    public class NTPTimeHelperTests
    {
        [Fact]
        public void GetNetworkTime_SkipsUnresolvableServer_AndGivesNow()
        {
            var dt = NTPTimeHelper.GetNetworkTime(new[] { "no-such-host.invalid", "127.0.0.1" });

            Assert.True(dt.HasValue);
            Assert.InRange((dt.Value - DateTime.Now).TotalSeconds, -5, 5);
        }

        [Fact]
        public void GetNetworkTime_NoServerAnswers_GivesNull()
        {
            Assert.Null(NTPTimeHelper.GetNetworkTime("no-such-host.invalid"));
            Assert.Null(NTPTimeHelper.GetNetworkTime(new string[0]));
        }

        [Fact]
        public void SetLocalMachineTime_ShowsTheTimeSet()
        {
            var result = NTPTimeHelper.SetLocalMachineTime(new DateTime(2026, 12, 13, 13, 19, 51, 662));

            Assert.True(result.Key, result.Value);
            Assert.Equal("2026年12月13日 13时19分51秒662毫秒", result.Value);
        }
    }
}
