/*
 * Manages the TimeSync Windows service through ServiceManage. Each button runs one install,
 * uninstall, start or stop action against this executable, shows success or the returned error in
 * a message box, and refreshes the status label. The label shows the service state, or 未安装 when
 * the service is absent, plus the file the service runs from.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace JalteTro.TimeSync
{
    public partial class frmTimeSync : Form
    {
        /// <summary>
        /// 所管理的服务名（与TimeSync服务的ServiceName一致）
        /// </summary>
        const string ServiceName = "TimeSync";

        public frmTimeSync()
        {
            InitializeComponent();
        }

        private void frmTimeSync_Load(object sender, EventArgs e)
        {
            RefreshStatus();
        }
        /// <summary>
        /// 刷新服务状态与服务文件
        /// </summary>
        private void RefreshStatus()
        {
            string status;
            try
            {
                // Existed returns a pair: Key tells whether the service exists and Value gives its
                // status. Any exception is shown as the status text instead.
                var existed = ServiceManage.Existed(ServiceName);
                status = existed.Key ? existed.Value.ToString() : "未安装";
            }
            catch (Exception ex)
            {
                status = ex.Message;
            }
            // GetServiceFileName is called outside the try, so an exception from it is not caught
            // here.
            lblStatus.Text = "服务状态：" + status + Environment.NewLine + "服务文件：" + ServiceManage.GetServiceFileName(ServiceName);
        }
        /// <summary>
        /// 显示操作结果并刷新状态
        /// </summary>
        private void ShowResult(string action, KeyValuePair<bool, string> result)
        {
            // The button text doubles as the action name, so a successful install reads 安装服务成功！.
            // On failure the returned message is appended.
            MessageBox.Show(result.Key ? action + "成功！" : action + "失败：" + result.Value, Text);
            RefreshStatus();
        }

        private void btnInstall_Click(object sender, EventArgs e)
        {
            // Application.ExecutablePath passes the running executable, so the service is
            // registered from wherever the form was launched.
            ShowResult(btnInstall.Text, ServiceManage.Install(Application.ExecutablePath, ServiceName));
        }

        private void btnUnInstall_Click(object sender, EventArgs e)
        {
            ShowResult(btnUnInstall.Text, ServiceManage.UnInstall(Application.ExecutablePath, ServiceName));
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            ShowResult(btnStart.Text, ServiceManage.Start(ServiceName));
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            ShowResult(btnStop.Text, ServiceManage.Stop(ServiceName));
        }
    }
}
