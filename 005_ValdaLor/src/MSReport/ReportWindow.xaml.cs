/*
 * Hosts a WinForms ReportViewer in a WPF window through its WindowsFormsHost. The public
 * constructor first runs the private one, which wires the Escape and Closed handlers, then gives
 * the viewer to the function bar and waits for Loaded before calling ShowReport. Escape and the
 * bar's exit click both close the window, and closing removes the report title from
 * FullReportHelper.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Reporting.WinForms;
using ValdaLor.Helper;
using SolteVan.Ctrl;


namespace ValdaLor.MSReport
{
    /// <summary>
    /// ReportWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ReportWindow : IsFitWindow
    {
        private MsReportSource reportSourceParams;
        /// <summary>
        /// Private, so every window is built with a report source and viewer.
        /// </summary>
        private ReportWindow()
        {
            this.InitializeComponent();

            this.KeyDown += new System.Windows.Input.KeyEventHandler(ReportWindow_KeyDown);
            this.Closed += new EventHandler(ReportWindow_Closed);
        }

        void ReportWindow_Closed(object sender, EventArgs e)
        {
            // The key is ReportTitle, the same value set as the window title.
            FullReportHelper.Remove(reportSourceParams.ReportTitle);
        }

        void ReportWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                CloseWindow();
            }
        }

        public ReportWindow(MsReportSource reportSourceParams, ReportViewer reportViewer)
            : this()
        {
            this.reportSourceParams = reportSourceParams;
            this.Title = reportSourceParams.ReportTitle;
            reportViewer.BackColor = System.Drawing.Color.FromArgb(0xFF, 0x99, 0x97, 0x97);
            this.windowsFormsHost.Child = reportViewer;
            this.reportFuncBar.ReportViewer = reportViewer;
            // ShowReport waits until the window has loaded and the viewer is hosted.
            this.Loaded += (sender, e) =>
            {
                this.reportFuncBar.ShowReport(reportSourceParams);
            };
        }

        private void reportFuncBar_ClickExitFullSreen(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        /// <summary>
        /// Escape and the bar's exit click share this path, and both reach the Closed cleanup.
        /// </summary>
        private void CloseWindow()
        {
            Close();
        }

    }
}
