/*
 * Displays a report in a WPF window through the hosted reportView control. Each constructor chains
 * to the ReportSource one, which sets the title and wires the handlers; the other two also store a
 * prebuilt BaseActiveReport, either given directly or created from a DynamicReport. ShowReport
 * shows the window and then passes the source, plus the report if one was stored, to the viewer.
 * Escape or the viewer's exit-full-screen event closes the window.
 */
using ValdaLor.Helper;
using System;
using System.Windows.Input;

namespace ValdaLor.ActiveReport
{
    /// <summary>
    /// ActiveReport报表窗口
    /// </summary>
    public partial class ActiveReportWindow
    {
        /// <summary>
        /// Its ReportFileName keys the FullReportHelper entry removed on close.
        /// </summary>
        private ReportSource reportSource;

        private BaseActiveReport baseActiveReport;

        public ActiveReportWindow(ReportSource reportSource)
        {

            InitializeComponent();
            this.Title = reportSource.ReportName;
            this.reportSource = reportSource;

            this.KeyDown += new System.Windows.Input.KeyEventHandler(ActiveReportWindow_KeyDown);
            this.Closed += new EventHandler(ActiveReportWindow_Closed);
            reportView.ClickExitFullSreen += new EventHandler(reportView_ClickExitFullSreen);
            this.Activated += ActiveReportWindow_Activated;
        }


        public ActiveReportWindow(DynamicReport dynamicReport) : this(dynamicReport.ReportSource)
        {
            // The chained constructor has already run, so the handlers are wired before the report
            // is created.
            baseActiveReport = dynamicReport.CreateReport();
        }



        public ActiveReportWindow(ReportSource reportSource, BaseActiveReport report) : this(reportSource)
        {
            this.baseActiveReport = report;
        }

        void ActiveReportWindow_Activated(object sender, EventArgs e)
        {
            reportView.FormsHost.UpdateWindowPos();
            //参考BaseReport 解决在双屏幕可以报表界面遮挡问题
            reportView.Viewer.Update();
        }

        void ActiveReportWindow_Closed(object sender, EventArgs e)
        {
            // Runs on every close, including Escape and exit full screen, since both go through
            // CloseWindow.
            FullReportHelper.Remove(reportSource.ReportFileName);
        }

        /// <summary>
        /// 展示报表
        /// </summary>
        public void ShowReport()
        {
            this.Show();
            // Null means no prebuilt report was supplied, so the viewer works from reportSource
            // alone.
            if (baseActiveReport == null)
            {
                reportView.ShowReport(reportSource);
            }
            else
            {
                reportView.ShowReport(reportSource, baseActiveReport);
            }

        }

        void ActiveReportWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.CloseWindow();
            }
        }


        void reportView_ClickExitFullSreen(object sender, EventArgs e)
        {
            this.CloseWindow();
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        public void CloseWindow()
        {
            this.Close();
        }
    }
}
