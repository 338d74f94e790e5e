/*
 * Windows service host named TimeSync: a start request from the service controller calls Work.Run,
 * and a stop request calls Work.Stop followed by LogHelper.ExitThread.
 */
using JalteTro.Helper;
using System.ServiceProcess;

namespace JalteTro.TimeSync
{
    class TimeSync : ServiceBase
    {
        private System.ComponentModel.IContainer components;

        public TimeSync()
        {
            InitializeComponent();
        }
        protected override void OnStart(string[] args)
        {
            Work.Run();
        }
        protected override void OnStop()
        {
            Work.Stop();
            LogHelper.ExitThread();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.ServiceName = "TimeSync";
        }
    }
}
