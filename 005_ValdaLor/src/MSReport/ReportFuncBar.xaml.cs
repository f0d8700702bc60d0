/*
 * Drives a WPF toolbar placed over a WinForms ReportViewer, whose own toolbar, context menu and
 * progress display are hidden. Assigning ReportViewer hides those parts and subscribes to the
 * viewer's events. ShowReport then resets the bar, loads data sources and parameters, and shows
 * the report with the bar disabled. While the viewer renders, StatusChanged raises an estimated
 * page count. RenderingComplete sets the real total and re-enables the bar, and from then on page
 * changes keep the page box and the navigation buttons in sync. Export buttons search the viewer's
 * hidden WinForms toolbar and click its matching menu item. Full screen either opens a window
 * holding FullReportViewer or, inside that window, raises ClickExitFullSreen.
 */
using GrapeCity.ActiveReports.Viewer.Win;
using ValdaLor.Helper;
using SolteVan.Windows;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace ValdaLor.MSReport
{
    /// <summary>
    /// ReportFuncBar.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class ReportFuncBar : UserControl
    {        
        /// <summary>
        /// MS报表viewer对象
        /// </summary>
        private ReportViewer _reportViewer;
        /// <summary>
        /// The setter is internal, and every assignment runs Init so the new viewer is configured
        /// and wired to this bar's handlers.
        /// </summary>
        public ReportViewer ReportViewer
        {
            get
            {
                return _reportViewer;
            }
            internal set
            {
                _reportViewer = value;
                Init();
            }
        }
       /// <summary>
       /// 全屏viewer对象
       /// </summary>
        public ReportViewer FullReportViewer { get; set; }
        /// <summary>
        /// Holds the report passed to ShowReport. btnFullScreen_Click reuses it to build or find
        /// the full-screen window by ReportTitle, so ShowReport must run before full screen is
        /// used.
        /// </summary>
        private MsReportSource reportSourceParams;
        /// <summary>
        /// 退出全屏状态
        /// </summary>
        private const string ExitFullSreen = "ExitFullSreen";
        /// <summary>
        /// 报表是否正在加载
        /// </summary>
        bool isLoadingReport = true;
        /// <summary>
        /// 使用后退，前进快捷按钮移动到某一页
        /// </summary>
        bool isPageNavigation = false;
        /// <summary>
        /// Raised only by the bar inside the full-screen window, when its button is tagged
        /// ExitFullSreen.
        /// </summary>
        public event RoutedEventHandler ClickExitFullSreen;

        /// <summary>
        /// 报表功能条
        /// </summary>
        public ReportFuncBar()
        {
            InitializeComponent();
            // Setting ItemsSource here fixes the list order that SelectReportZoom depends on when
            // it picks an item by index.
            cmbZoomSetting.ItemsSource = ReportZoomInfo.GetReportZoomInfos();
        }
        /// <summary>
        /// Does nothing until a viewer is assigned.
        /// </summary>
        private void Init()
        {
            if (ReportViewer != null)
            {
                ReportViewer.ShowProgress = false;
                ReportViewer.ShowContextMenu = false;
                ReportViewer.ShowToolBar = false;
                RaiseReportViewerEvent();
            }
        }
        private void txtCurrentPage_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only top-row and keypad digits, Tab, Backspace, the arrow keys and Return reach the
            // page box; every other key, including Delete, is swallowed.
            if ((e.Key < Key.D0 || e.Key > Key.D9) && (e.Key < Key.NumPad0 || e.Key > Key.NumPad9) &&
                e.Key != Key.Tab && e.Key != Key.Back && e.Key != Key.Left && e.Key!=Key.Right && e.Key!=Key.Up && e.Key != Key.Down && e.Key!=Key.Return)
            {
                e.Handled = true;
            }
        }

        private void ReportViewer_ReportError(object sender, ReportErrorEventArgs e)
        {
            MsgBox.Error("报表导出异常。\r\n原因：" + e.Exception.Message);
        }
        /// <summary>
        /// Fires once rendering finishes. It replaces the running estimate with the real total and
        /// ends loading mode, which lets StatusChanged start syncing the page box.
        /// </summary>
        private void ReportViewer_RenderingComplete(object sender, RenderingCompleteEventArgs e)
        {           
            tbkTotalPageCount.Text = ReportViewer.GetTotalPages().ToString();
            spLoading.Visibility = Visibility.Collapsed;
            isLoadingReport = false;
            spFuncBar.IsEnabled = true;
        }
        /// <summary>
        /// Sets isPageNavigation so that the StatusChanged event following this navigation does not
        /// count a loaded page.
        /// </summary>
        private void ReportViewer_PageNavigation(object sender, PageNavigationEventArgs e)
        {
            isPageNavigation = true;
            ReportViewer reportViwer = sender as ReportViewer;
            if (reportViwer != null)
            {                
                SetNavigationPage(e.NewPage);
            }
        }
        /// <summary>
        /// While loading, each status change with a non-zero current page adds one to the displayed
        /// total as a progress count, unless it came from navigation. The navigation flag is
        /// consumed here, and once loading has finished every change updates the page box and
        /// buttons.
        /// </summary>
        private void ReportViewer_StatusChanged(object sender, EventArgs e)
        {
            if (isLoadingReport && !isPageNavigation)
            {
                if (ReportViewer.CurrentPage != 0)
                {
                    int tbPageCount = 0;
                    // If the text does not parse, tbPageCount stays 0 and the display becomes 1.
                    int.TryParse(tbkTotalPageCount.Text, out tbPageCount);
                    tbkTotalPageCount.Text = (++tbPageCount).ToString();
                    tbkLoadingText.Text = string.Format("正在加载报表，已加载页数:{0}", tbPageCount);
                }
            }
            
            if (isPageNavigation)
            {
                isPageNavigation = false;
            }
            if (!isLoadingReport && !isPageNavigation)
            {
                SetNavigationPage(ReportViewer.CurrentPage);
            }
        }
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (ReportViewer != null)
            {
                ReportViewer.PrintDialog();
            }
        }
        private void btnPageSetting_Click(object sender, RoutedEventArgs e)
        {
            if (ReportViewer != null)
            {
                ReportViewer.PageSetupDialog();
            }
        }

        /// <summary>
        /// Toggles between print layout and normal view. Normal view allows text search at 100%
        /// zoom. Print layout turns search off, which clears the search text, and shows the full
        /// page. The zoom change reaches the viewer through the combo box's SelectionChanged
        /// handler.
        /// </summary>
        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            if (ReportViewer != null)
            {
                if (ReportViewer.DisplayMode == DisplayMode.PrintLayout)
                {
                    SetFindTextEnabled(true);
                    SelectReportZoom(ZoomMode.Percent, 100);
                    ReportViewer.SetDisplayMode(DisplayMode.Normal);
                }
                else
                {
                    ReportViewer.SetDisplayMode(DisplayMode.PrintLayout);
                    SetFindTextEnabled(false);
                    SelectReportZoom(ZoomMode.FullPage, 0);
                }
            }
        }
        /// <summary>
        /// A non-null FullReportViewer means this bar sits in the normal view. It brings forward a
        /// window already registered under the report title, or creates, registers and shows a new
        /// one. A null FullReportViewer means this bar is in the full-screen window, where
        /// SetControlProperty tagged the button to exit instead.
        /// </summary>
        private void btnFullScreen_Click(object sender, RoutedEventArgs e)
        {
            if (FullReportViewer != null)
            {
                ShowReportInfo showReportInfo = FullReportHelper.Get(reportSourceParams.ReportTitle);
                if (showReportInfo != null)
                {                    
                    showReportInfo.Window.WindowState = WindowState.Maximized;
                    showReportInfo.Window.Activate();
                  
                }
                else
                {
                    ReportWindow reportWindow = new ReportWindow(reportSourceParams, FullReportViewer);
                    FullReportHelper.Add(reportSourceParams.ReportTitle, reportWindow);
                    reportWindow.Show();
                }

            }
            else
            {
                if (btnFullScreen.Tag != null)
                {
                    if (btnFullScreen.Tag.ToString().Equals(ExitFullSreen))
                    {
                        if (ClickExitFullSreen != null)
                        {
                            ClickExitFullSreen(this, e);
                        }
                    }
                }
            }
        }
        private void btnNextPage_Click(object sender, RoutedEventArgs e)
        {
            NavigationToPage(NavigationPage.Next);
        }       
        private void btnEndPage_Click(object sender, RoutedEventArgs e)
        {
            NavigationToPage(NavigationPage.End);
        }
        private void btnFirstPage_Click(object sender, RoutedEventArgs e)
        {          
            NavigationToPage(NavigationPage.First);
        }
        private void btnPreviousPage_Click(object sender, RoutedEventArgs e)
        {            
            NavigationToPage(NavigationPage.Previous);
        }       
        /// <summary>
        /// Leaving the page box navigates to the typed page. Unparsable text ends up on page 1.
        /// </summary>
        private void txtCurrentPage_LostFocus(object sender, RoutedEventArgs e)
        {
            NavigationToPage(txtCurrentPage.Text.Trim(), NavigationPage.Text);
        }      
        private void txtCurrentPage_KeyDown(object sender, KeyEventArgs e)
        {
            // In WPF, Key.Return and Key.Enter are the same value, so either test alone would
            // match.
            if (e.Key == Key.Return || e.Key == Key.Enter)
            {
                NavigationToPage(txtCurrentPage.Text.Trim(), NavigationPage.Text);
            }
        }
        /// <summary>
        /// The viewer's own toolbar is hidden, so each export button searches its controls and
        /// clicks the matching export menu item.
        /// </summary>
        private void btnExportExcel_Click(object sender, RoutedEventArgs e)
        {
            PerformReportButtonClick(ReportViewer.Controls, ExportFile.EXCEL);
        }       
        private void btnExportWord_Click(object sender, RoutedEventArgs e)
        {
            PerformReportButtonClick(ReportViewer.Controls, ExportFile.WORD);
        }       
        private void btnExportPdf_Click(object sender, RoutedEventArgs e)
        {
            PerformReportButtonClick(ReportViewer.Controls, ExportFile.PDF);
        }       
        private void btnFindText_Click(object sender, RoutedEventArgs e)
        {
            string findText = txtFindText.Text.Trim();
            if (!string.IsNullOrEmpty(findText))
            {
                // Searching starts at the current page. A result of 0 is treated as "not found".
                int PreIndex = ReportViewer.Find(findText, ReportViewer.CurrentPage);
                if (PreIndex == 0)
                {                   
                    MsgBox.Information("找不到符合搜索条件的结果。");
                }
            }
        }       
        private void btnFindNextText_Click(object sender, RoutedEventArgs e)
        {
            // Any exception from FindNext is caught and discarded without a message.
            try
            {
                string findText = txtFindText.Text.Trim();
                if (!string.IsNullOrEmpty(findText))
                {                  
                    ReportViewer.FindNext();
                }
            }
            catch
            {
                
            }
        }             
        /// <summary>
        /// Applies the chosen zoom to the viewer, whether the user picked it or SelectReportZoom
        /// selected it in code.
        /// </summary>
        private void cmbZoomSetting_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ReportZoomInfo zoomInfo = cmbZoomSetting.SelectedItem as ReportZoomInfo;
            if (zoomInfo != null)
            {
                SetReportZoom(zoomInfo);
            }
        }
        /// <summary>
        /// 设置报表缩放
        /// </summary>
        /// <param name="zoomMode"></param>
        /// <param name="percent"></param>
        private void SelectReportZoom(ZoomMode zoomMode, int percent)
        {
            // Picks the first list item whose percent matches in Percent mode, or whose mode
            // matches otherwise; with no match the selection is left alone. For example, (Percent,
            // 100) selects index 5 and (FullPage, 0) selects index 1 of the list built by
            // GetReportZoomInfos.
            int selectIndex = 0;
            List<ReportZoomInfo> zoomInfos = cmbZoomSetting.ItemsSource as List<ReportZoomInfo>;
            if (zoomInfos != null)
            {
                foreach (ReportZoomInfo item in zoomInfos)
                {
                    if (zoomMode == ZoomMode.Percent)
                    {
                        if (item.ZoomPercent == percent)
                        {
                            cmbZoomSetting.SelectedIndex = selectIndex;
                            return;
                        }
                    }
                    else
                    {
                        if (zoomMode == item.ZoomMode)
                        {
                            cmbZoomSetting.SelectedIndex = selectIndex;
                            return;
                        }
                    }
                    selectIndex++;
                }
            }
        }
        /// <summary>
        /// The order matters. The bar is disabled until RenderingComplete, the loading display is
        /// reset before rendering starts, and the source is stored for full screen before data
        /// binding. Zoom is selected last so it applies to the print layout set during data
        /// binding.
        /// </summary>
        public void ShowReport(MsReportSource reportSource)
        {
            spFuncBar.IsEnabled = false;
            SetControlProperty();
            this.reportSourceParams = reportSource;
            SetReportDataSource(reportSourceParams);
            ReportViewer.Show();
            SelectReportZoom(ZoomMode.Percent, 100);
        }
        /// <summary>
        /// Percent mode needs both the mode and the value. The other modes size the page themselves
        /// and ignore ZoomPercent.
        /// </summary>
        private void SetReportZoom(ReportZoomInfo reportZoomInfo)
        {
            if (reportZoomInfo.ZoomMode == ZoomMode.Percent)
            {
                ReportViewer.ZoomMode = ZoomMode.Percent;
                ReportViewer.ZoomPercent = reportZoomInfo.ZoomPercent;
            }
            else
            {
                ReportViewer.ZoomMode = reportZoomInfo.ZoomMode;
            }
        }
        /// <summary>
        /// Puts the bar into loading mode. The total starts at "1" so that StatusChanged can count
        /// up from it. With no FullReportViewer this bar is the full-screen one, so the full-screen
        /// button is switched to an exit button.
        /// </summary>
        private void SetControlProperty()
        {
            isLoadingReport = true;
            tbkLoadingText.Text = "正在加载报表";
            tbkTotalPageCount.Text = "1";
            spLoading.Visibility = Visibility.Visible;
            if (FullReportViewer == null)
            {
                btnFullScreen.Tag = ExitFullSreen;
                tbkFullScreen.Text = "退出全屏";
            }
           SetFindTextEnabled(false);
           SetPrevButtonEnabled(false);
        }
        /// <summary>
        /// Moves the caret to the end if the user is typing in the box. First and Previous are off
        /// on page 1, and Next and End are off on the last page.
        /// </summary>
        private void SetNavigationPage(int pageIndex)
        {
            txtCurrentPage.Text = pageIndex.ToString();
            if (txtCurrentPage.IsFocused)
            {
                txtCurrentPage.SelectionStart = txtCurrentPage.Text.Length;
            }          
            if (pageIndex == 1)
            {
                SetPrevButtonEnabled(false);
            }
            else
            {
                SetPrevButtonEnabled(true);
            }
            if (pageIndex == ReportViewer.GetTotalPages())
            {
                SetNextButtonEnabled(false);
            }
            else
            {
                SetNextButtonEnabled(true);
            }
        }
        /// <summary>
        /// Disabling the search area also empties its text, so a search term never carries over
        /// between display modes.
        /// </summary>
        private void SetFindTextEnabled(bool isEnabled)
        {
            spFindTextZone.IsEnabled = isEnabled;
            if (!isEnabled)
            {
                txtFindText.Text=string.Empty;
            }
        }
        private void SetNextButtonEnabled(bool isEnabled)
        {
            btnNextPage.IsEnabled = isEnabled;
            btnEndPage.IsEnabled = isEnabled;
        }
        private void SetPrevButtonEnabled(bool isEnabled)
        {
            btnPreviousPage.IsEnabled = isEnabled;
            btnFirstPage.IsEnabled = isEnabled;
        }
        /// <summary>
        /// Clamps the target into 1..total pages. For example, with 12 pages a request for 20 goes
        /// to 12, and 0 goes to 1.
        /// </summary>
        private void NavigationToPage(int pageIndex)
        {
            if (pageIndex < 1)
            {
                pageIndex = 1;
            }
            else if(pageIndex>ReportViewer.GetTotalPages())
            {
                pageIndex = ReportViewer.GetTotalPages();
            }          
            ReportViewer.CurrentPage = pageIndex;
            SetNavigationPage(pageIndex);
        }
        private void NavigationToPage(NavigationPage navigationPage)
        {
            NavigationToPage("",navigationPage);
        }
        /// <summary>
        /// Works out the target page and lets the int overload clamp it. Failed parsing sets 0 and
        /// Previous on page 1 gives 0, and both end on page 1.
        /// </summary>
        private void NavigationToPage(string text, NavigationPage navigationPage)
        {
            int pageIndex=1;
            switch( navigationPage)
            {
                case NavigationPage.Text:
                    int.TryParse(text, out pageIndex);
                    break;
                case NavigationPage.First:
                    pageIndex = 1;
                    break;
                case NavigationPage.Previous:
                    pageIndex = (ReportViewer.CurrentPage - 1);
                    break;
                case NavigationPage.Next:
                    pageIndex = ReportViewer.CurrentPage + 1;
                    break;
                case NavigationPage.End:
                    pageIndex = ReportViewer.GetTotalPages();
                    break;
             }  
            NavigationToPage(pageIndex);
        }
        /// <summary>
        /// Handlers are added on each call with no removal first.
        /// </summary>
        private void RaiseReportViewerEvent()
        {
            ReportViewer.PageNavigation += ReportViewer_PageNavigation;
            ReportViewer.RenderingComplete += ReportViewer_RenderingComplete;
            ReportViewer.StatusChanged += ReportViewer_StatusChanged;
            ReportViewer.ReportError += ReportViewer_ReportError;           
        }
        /// <summary>
        /// Clears the previous report and data sources before adding the new ones. Each parameter
        /// value is passed as its ToString text, and the report then switches to print layout.
        /// </summary>
        private void SetReportDataSource(MsReportSource reportSource)
        {
           ReportViewer.Clear();
           ReportViewer.LocalReport.DataSources.Clear();
           if (reportSource.DataSource != null)
           {
               foreach (ReportParam item in reportSource.DataSource)
               {
                   ReportViewer.LocalReport.DataSources.Add(new ReportDataSource(item.Name, item.Value));
               }
           }
           if (reportSource.ReportParams.Count > 0)
           {
               List<ReportParameter> paramsList = new List<ReportParameter>();
               foreach (ReportParam item in reportSource.ReportParams)
               {
                   ReportParameter paramItem = new ReportParameter(item.Name, item.Value.ToString());
                   paramsList.Add(paramItem);
               }
               ReportViewer.LocalReport.SetParameters(paramsList);
           }
           ReportViewer.SetDisplayMode(DisplayMode.PrintLayout); 
          
        }
        /// <summary>
        /// Searches the control tree depth-first. At each ToolStrip it tries every drop-down
        /// button, and any other control with children is searched recursively.
        /// </summary>
        private void PerformReportButtonClick(System.Windows.Forms.Control.ControlCollection controlCollection, ExportFile exportFile)
        {
            foreach (var item in controlCollection)
            {
                var ctrl = item as System.Windows.Forms.Control;
                if (ctrl != null)
                {
                    if (ctrl is System.Windows.Forms.ToolStrip)
                    {
                        System.Windows.Forms.ToolStrip toolStrip = (System.Windows.Forms.ToolStrip)ctrl;
                        foreach (var item1 in toolStrip.Items)
                        {
                            if (item1 is System.Windows.Forms.ToolStripDropDownButton)
                            {
                               ExportReportFile(exportFile, item1);    
                            }
                        }
                    }
                    else
                    {
                        if (ctrl.Controls.Count > 0)
                        {
                            PerformReportButtonClick(ctrl.Controls, exportFile);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Opens the drop-down first so its items are available, then waits 10 ms. It clicks every
        /// item whose uppercase string form contains the enum name, for example "EXCEL".
        /// </summary>
        private void ExportReportFile(ExportFile exportFile,object item1)
        {
            System.Windows.Forms.ToolStripDropDownButton item2 = (System.Windows.Forms.ToolStripDropDownButton)item1;
            item2.ShowDropDown();
            System.Threading.Thread.Sleep(10);
            foreach (var item3 in item2.DropDown.Items)
            {
                if (item3 is System.Windows.Forms.ToolStripDropDownItem)
                {
                    System.Windows.Forms.ToolStripDropDownItem item4 = (System.Windows.Forms.ToolStripDropDownItem)item3;
                    if (item4.ToString().ToUpper().Contains(exportFile.ToString()))
                    {                        
                        item4.PerformClick();
                    }
                }
            }
        }
    }
    /// <summary>
    /// 报表缩放
    /// </summary>
    public class ReportZoomInfo
    {
        /// <summary>
        /// 显示文字
        /// </summary>
        public string DisplayText { get; set; }
        /// <summary>
        /// For PageWidth and FullPage the percent is unused and set to 0.
        /// </summary>
        public ZoomMode ZoomMode { get; set; }       
        /// <summary>
        /// 百分比
        /// </summary>
        public int ZoomPercent { get; set; }
        /// <summary>
        /// 获取报表放大对象
        /// </summary>
        /// <returns></returns>
        public static List<ReportZoomInfo> GetReportZoomInfos()
        {
            // The order here sets the combo box indexes that SelectReportZoom matches against.
            // Percent entries must have unique percents, or only the first of them can be selected
            // by value.
            List<ReportZoomInfo > reportZoomInfo = new List<ReportZoomInfo >();
            reportZoomInfo.Add(new ReportZoomInfo () { DisplayText = "页宽", ZoomMode = ZoomMode.PageWidth , ZoomPercent = 0 });
            reportZoomInfo.Add(new ReportZoomInfo() { DisplayText = "整页", ZoomMode = ZoomMode.FullPage, ZoomPercent = 0 });
            reportZoomInfo.Add(new ReportZoomInfo() { DisplayText = "25%", ZoomMode = ZoomMode.Percent, ZoomPercent = 25 });
            reportZoomInfo.Add(new ReportZoomInfo() { DisplayText = "50%", ZoomMode = ZoomMode.Percent, ZoomPercent = 50 });
            reportZoomInfo.Add(new ReportZoomInfo() { DisplayText = "75%", ZoomMode = ZoomMode.Percent, ZoomPercent = 75 });
            reportZoomInfo.Add(new ReportZoomInfo() { DisplayText = "100%", ZoomMode = ZoomMode.Percent, ZoomPercent = 100 });
            reportZoomInfo.Add(new ReportZoomInfo() { DisplayText = "150%", ZoomMode = ZoomMode.Percent, ZoomPercent =150 });
            reportZoomInfo.Add(new ReportZoomInfo() { DisplayText = "200%", ZoomMode = ZoomMode.Percent, ZoomPercent = 200 });
            reportZoomInfo.Add(new ReportZoomInfo() { DisplayText = "300%", ZoomMode = ZoomMode.Percent, ZoomPercent = 300 });
            reportZoomInfo.Add(new ReportZoomInfo() { DisplayText = "400%", ZoomMode = ZoomMode.Percent, ZoomPercent = 400 });
            reportZoomInfo.Add(new ReportZoomInfo() { DisplayText = "500%", ZoomMode = ZoomMode.Percent, ZoomPercent = 500 });
            return reportZoomInfo;
        }
    }
}
