/*
 * Tests the ServiceManage install/uninstall round trip and its argument checks. A separate service
 * name keeps the real TimeSync service untouched.
 */
using System.Collections.Generic;
using Xunit;

namespace JalteTro.TimeSync.Tests
{
    public class ServiceManageTests
    {
        const string TestService = "TimeSyncTest";

        [Fact]
        public void InstallThenUnInstall_RecordsAndRemovesTheServiceFile()
        {
            var exe = typeof(ServiceManage).Assembly.Location;

            Assert.True(ServiceManage.Install(exe, TestService).Key);
            Assert.Equal(exe, ServiceManage.GetServiceFileName(TestService));
            Assert.True(ServiceManage.UnInstall(exe, TestService).Key);
            // After uninstalling, GetServiceFileName returns an empty string, not null.
            Assert.Equal("", ServiceManage.GetServiceFileName(TestService));
        }

        [Fact]
        public void InstallWithoutFile_AndUnInstallWithoutFileOrName_Fail()
        {
            Assert.Equal(new KeyValuePair<bool, string>(false, "服务安装文件不存在！"), ServiceManage.Install("/no/such/TimeSync.exe", TestService));
            // An empty name makes UnInstall report that the service does not exist.
            Assert.Equal(new KeyValuePair<bool, string>(false, "卸载失败,不存在指定服务！"), ServiceManage.UnInstall("/no/such/TimeSync.exe", ""));
        }
    }
}
