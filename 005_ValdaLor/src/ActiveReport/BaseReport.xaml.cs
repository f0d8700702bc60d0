/*
 * Embeds a WinForms report viewer in a WPF user control. On first load it restyles the viewer's
 * toolbars with the application's theme colours and adds export, design and full-screen buttons to
 * the main toolbar. The ShowReport overloads record the report source and pass ShowWaitWindow two
 * actions: one builds the report and one stops a running section report. The file extension
 * chooses a page report (.rdlx), a document loaded straight into the viewer (.rpt) or a
 * BaseActiveReport section report (.rpx). The added buttons are disabled while a report is being
 * shown and re-enabled by the viewer's LoadCompleted event, which is hooked once during that first
 * load.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using GrapeCity.ActiveReports;
using GrapeCity.ActiveReports.Export.Pdf;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;

using WinForm = System.Windows.Forms;
using UserControl = System.Windows.Controls.UserControl;
using ToolBar = System.Windows.Controls.ToolBar;
using Color = System.Drawing.Color;
using System.Windows.Media;
using GrapeCity.ActiveReports.Export.Excel;
using System.IO;
using SolteVan.Windows;
using GrapeCity.ActiveReports.Viewer.Win;
using ValdaLor.Helper;
using System;
using ValdaLor.Windows;
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.ActiveReports.Data;

namespace ValdaLor.ActiveReport
{
    /// <summary>
    /// 报表控制
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class BaseReport : UserControl
    {
        /// <summary>
        /// Null until a ShowReport overload stores it. The file-name overload stores it only after
        /// the file check passes. It is read by the button handlers, by Document_LocateDataSource
        /// and by isCanDesignerReport.
        /// </summary>
        private ReportSource reportSource;

        /// <summary>
        /// 是否为全屏
        /// </summary>
        public bool IsFullScreen
        {
            get { return (bool)GetValue(IsFullScreenProperty); }
            set { SetValue(IsFullScreenProperty, value); }
        }

        /// <summary>
        /// Defaults to false. It is read when the full-screen button is created, to pick the button
        /// text, and on each click, to choose between opening a window and raising
        /// ClickExitFullSreen.
        /// </summary>
        public static readonly DependencyProperty IsFullScreenProperty =
            DependencyProperty.Register("IsFullScreen", typeof(bool), typeof(BaseReport), new PropertyMetadata(false));

        /// <summary>
        /// Keys looked up in the application's resources by GetControlBackColor and
        /// GetControlForeColor.
        /// </summary>
        const string controlBackColorKey = "ControlMediumColor";   //系统BackColor键值
        const string controlForeColorKey = "ForegroundBrush";      //系统ForeColor键值
        /// <summary>
        /// All three buttons are created together in AddToolStripItem, and only for a toolbar with
        /// more than 20 items, so they stay null until then.
        /// </summary>
        System.Windows.Forms.ToolStripButton exportButton = null;
        System.Windows.Forms.ToolStripButton designerButton = null;
        System.Windows.Forms.ToolStripButton fullScreenButton = null;
        /// <summary>
        /// Set by the typed ShowReport overloads and handed to ActiveReportWindow on full screen.
        /// The file-name overload leaves it at its previous value.
        /// </summary>
        BaseActiveReport baseActiveReport = null;
        /// <summary>
        /// Document last bound to the viewer, either a PageDocument or a section report's Document,
        /// and given to ExportWindow. Loading an .rpt file does not update it.
        /// </summary>
        object currentDocument = null;

        /// <summary>
        /// Computed from the application resources on first read and then reused for every restyled
        /// control.
        /// </summary>
        Color? _controlBackColor = null;
        private Color controlBackColor
        {
            get
            {
                if (_controlBackColor == null)
                {
                    _controlBackColor = GetControlBackColor();
                }
                return _controlBackColor.Value;
            }
        }

        Color? _controlForeColor = null;
        private Color controlForeColor
        {
            get
            {
                if (_controlForeColor == null)
                {
                    _controlForeColor = GetControlForeColor();
                }
                return _controlForeColor.Value;
            }
        }

        /// <summary>
        /// Back colour with alpha 220 of 255. For example, the DarkGray fallback (169,169,169)
        /// becomes ARGB(220,169,169,169).
        /// </summary>
        Color? _controlTransparentBackColor = null;
        private Color controlTransparentBackColor
        {
            get
            {
                if (_controlTransparentBackColor == null)
                {
                    _controlTransparentBackColor = Color.FromArgb(220, controlBackColor.R, controlBackColor.G, controlBackColor.B);
                }
                return _controlTransparentBackColor.Value;
            }
        }

        /// <summary>
        /// True only when a report source is set and ReportFunctions accepts its file name.
        /// ReportLoadCompleted uses it to decide whether to enable the designer button.
        /// </summary>
        private bool isCanDesignerReport
        {
            get
            {
                if (reportSource != null)
                {
                    if (ReportFunctions.IsReportCanDesigner(reportSource.ReportFileName))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Tells ReportLoadCompleted whether to skip ShowWaitWindow.Stop. It skips the call when
        /// the last created component is a section report.
        /// </summary>
        public bool IsSectionReport
        {
            get
            {
                if (reportComponent is SectionReport)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Last report object created, either a PageReport or a BaseActiveReport. The cancel action
        /// stops it only when it is a section report. An .rpt load leaves the previous value in
        /// place.
        /// </summary>
        IComponent reportComponent;

        /// <summary>
        /// Raised only when the full-screen button is clicked while IsFullScreen is true.
        /// </summary>
        public event EventHandler ClickExitFullSreen;

        /// <summary>
        /// 取整张form表窗体
        /// </summary>
        public WinForm.Integration.WindowsFormsHost FormsHost { get { return windowsFormsHost; } }

        /// <summary>
        /// 报表显示窗体
        /// </summary>
        public Viewer Viewer { get { return reportViewer; } }

        /// <summary>
        /// 文档格式数据处理，可以在其中修改字段值
        /// </summary>
        public Action<FieldCollection> FormatReportData;

        /// <summary>
        /// Together with isLoaded, this guards one-time setup. Running the restyle again would hook
        /// LoadCompleted a second time and insert duplicate buttons. lstToolStrip collects each
        /// toolbar that gets restyled.
        /// </summary>
        bool hasChangeMainToolbarStyle = false;
        List<ToolStrip> lstToolStrip = new List<ToolStrip>();
        bool isLoaded = false;

        public BaseReport()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(BaseReport_Loaded);
        }

        /// <summary>
        /// Loaded can fire more than once, for example when the control is re-attached, so isLoaded
        /// limits styling to the first time.
        /// </summary>
        void BaseReport_Loaded(object sender, RoutedEventArgs e)
        {
            if (!isLoaded)
            {
                isLoaded = true;
                ChangeMainToolbarStyle();
            }
        }

        /// <summary>
        /// When not full screen, it looks up a window already registered under the same report file
        /// name and maximizes and activates it. If none exists, it creates, registers and shows a
        /// new ActiveReportWindow. When full screen, the click is forwarded to ClickExitFullSreen
        /// subscribers.
        /// </summary>
        void fullScreenButton_Click(object sender, EventArgs e)
        {
            if (!IsFullScreen)
            {
                ShowReportInfo item = FullReportHelper.Get(reportSource.ReportFileName);
                if (item != null)
                {
                    item.Window.WindowState = WindowState.Maximized;
                    item.Window.Activate();
                }
                else
                {
                    ActiveReportWindow arw = new ActiveReportWindow(reportSource, baseActiveReport);
                    FullReportHelper.Add(reportSource.ReportFileName, arw);
                    arw.ShowReport();
                }
            }
            else
            {
                if (ClickExitFullSreen != null)
                {
                    ClickExitFullSreen(sender, e);
                }
            }


        }

        /// <summary>
        /// Opens the export dialog modally with the current source and the document the viewer is
        /// showing.
        /// </summary>
        void exportButton_Click(object sender, EventArgs e)
        {
            ExportWindow form = new ExportWindow(reportSource, currentDocument);
            form.ShowDialog();
        }

        /// <summary>
        /// Supplies a page document's data on request. An entry must match both DataSourceName and
        /// the data set Name with case-sensitive Equals, and Find returns the first match. An
        /// unmatched request gets an empty List&lt;string&gt;.
        /// </summary>
        private void Document_LocateDataSource(object sender, LocateDataSourceEventArgs args)
        {
            ReportData rd = reportSource.DataSources.Find(item => item.DataSourceName.Equals(args.DataSourceName) && item.Name.Equals(args.DataSetName));
            if (rd != null)
            {
                args.Data = rd.Value;
            }
            else
            {
                args.Data = new List<string>();
            }
        }

        void reportViewer_LoadCompleted(object sender, EventArgs e)
        {
            ReportLoadCompleted();
        }

        /// <summary>
        /// Opens the designer modally on the current source. On OK, the file-name ShowReport
        /// rebuilds the report from its file.
        /// </summary>
        void designerButton_Click(object sender, EventArgs e)
        {
            ActiveReportDesigner arDesigner = new ActiveReportDesigner();
            arDesigner.ReportSource = this.reportSource;

            reportViewer.Focus();

            if (arDesigner.ShowDialog() == WinForm.DialogResult.OK)
            {
                ShowReport(this.reportSource);
            }
        }

        /// <summary>
        /// 显示报表
        /// </summary>
        /// <param name="reportSource"></param>
        public virtual void ShowReport(ReportSource reportSource)
        {
            // The three buttons are created together, so checking exportButton also covers
            // fullScreenButton. Both stay disabled until LoadCompleted.
            if (exportButton != null)
            {
                exportButton.Enabled = false;
                fullScreenButton.Enabled = false;
            }

            // The designer button is disabled as well, and ReportLoadCompleted re-evaluates it.
            SetDesignerButtonVisible();

            string fileName = GetReportFullName(reportSource.ReportFileName);
            // A missing file shows an error and returns before reportSource is replaced, so the
            // previous report stays current.
            if (!File.Exists(fileName))
            {
                MsgBox.Error(string.Format("the report file:{0} is not found!", fileName));
                return;
            }

            this.reportSource = reportSource;
            // The first action builds the report. The second stops a section report that is still
            // generating, and any exception from Stop is ignored.
            ShowWaitWindow.Show(new Action(()=> 
            {
                CreateReport(reportViewer, reportSource);
            }), new Action(()=> 
            {
                if (reportComponent != null)
                {
                    //停止报表生成
                    try
                    {
                        if (reportComponent is SectionReport)
                        {
                            (reportComponent as SectionReport).Stop();
                        }
                    }
                    catch
                    {
                    }
                }
            }));
        }

        /// <summary>
        /// 显示报表
        /// </summary>
        /// <param name="reportSource">报表数据源</param>
        /// <param name="reportType">类实例</param>
        public virtual void ShowReport(ReportSource reportSource, Type reportType)
        {
            if (exportButton != null)
            {
                exportButton.Enabled = false;
                fullScreenButton.Enabled = false;
            }

            SetDesignerButtonVisible();

            // A type that does not derive from BaseActiveReport makes the as cast yield null,
            // which reports an error and stops.
            baseActiveReport = Activator.CreateInstance(reportType) as BaseActiveReport;
            if (baseActiveReport == null)
            {
                MsgBox.Error(string.Format("the report type:{0} is create failed!", reportType.FullName));
                return;
            }

            this.ShowReport(reportSource, baseActiveReport);
        }

        /// <summary>
        /// 显示报表。
        /// </summary>
        /// <param name="reportSource">报表数据源</param>
        /// <param name="report">报表实例</param>
        public virtual void ShowReport(ReportSource reportSource, BaseActiveReport report)
        {
            // Unlike the other overloads, this one neither disables the buttons nor checks a
            // report file. It stores the instance and builds it.
            this.reportSource = reportSource;
            baseActiveReport = report;                       

            ShowWaitWindow.Show(new Action(()=> 
            {
                CreateReport(reportViewer, reportSource, report);
            }), new Action(()=> 
            {
                if (reportComponent != null)
                {
                    //停止报表生成
                    try
                    {
                        if (reportComponent is SectionReport)
                        {
                            (reportComponent as SectionReport).Stop();
                        }
                    }
                    catch
                    {
                    }
                }
            }));
        }

        /// <summary>
        /// Builds a ready-made section report. On any exception it stops the wait window, shows the
        /// message and returns null.
        /// </summary>
        private SectionReport CreateReport(Viewer viewer, ReportSource reportSource, BaseActiveReport report)
        {
            try
            {
                // Hooked before Run so every field collection produced while formatting reaches
                // FormatReportData.
                report.FormatData = OnFormatData;
                reportComponent = report;

                report.ReportSource = reportSource;
                // The viewer and currentDocument share one document object, so export works on
                // what is displayed.
                viewer.Document = report.Document;
                currentDocument = report.Document;

                // Only the first data source is bound; the others are ignored. With no data
                // sources, DataSource is left as it is.
                if (reportSource.DataSources.Count > 0)
                {
                    report.DataSource = reportSource.DataSources[0].Value;
                }

                report.Run(true);

                return report;
            }
            catch (Exception ex)
            {
                ShowWaitWindow.Stop();
                MsgBox.Error("report load error.\r\n" + ex.Message);

                return null;
            }
        }

        /// <summary>
        /// Picks the loader by substring, checking .rdlx, then .rpt, then .rpx. The match is
        /// case-sensitive and can hit anywhere in the name, so "a.rpt.bak" takes the .rpt path and
        /// "A.RDLX" matches none and loads nothing.
        /// </summary>
        private void CreateReport(Viewer viewer, ReportSource reportSource)
        {
            try
            {
                if (reportSource.ReportFileName.IndexOf(".rdlx") != -1)
                {
                    CreatePageReport(viewer, reportSource);
                }
                else if (reportSource.ReportFileName.IndexOf(".rpt") != -1)
                {
                    CreateSectionReportRpt(viewer, reportSource);
                }
                else if (reportSource.ReportFileName.IndexOf(".rpx") != -1)
                {
                    CreateReport(viewer, reportSource, new BaseActiveReport());
                }
            }
            catch (Exception ex)
            {
                ShowWaitWindow.Stop();
                MsgBox.Error("report load error.\r\n" + ex.Message);
            }
        }

        /// <summary>
        /// Opens the resolved file as a page report. Its data is pulled later through
        /// Document_LocateDataSource. For page reports the wait window is stopped in
        /// ReportLoadCompleted.
        /// </summary>
        private PageReport CreatePageReport(Viewer viewer, ReportSource reportSource)
        {
            PageReport report = new PageReport(new FileInfo(GetReportFullName(reportSource.ReportFileName)));
            reportComponent = report;

            GrapeCity.ActiveReports.Document.PageDocument performanceDocument = new GrapeCity.ActiveReports.Document.PageDocument(report);
            performanceDocument.LocateDataSource += new LocateDataSourceEventHandler(Document_LocateDataSource);
            viewer.LoadDocument(performanceDocument);

            currentDocument = performanceDocument;
            ShowWaitWindow.StartPage();

            return report;
        }

        /// <summary>
        /// Loads a layout file into a new BaseActiveReport, binds its document to the viewer and to
        /// export, binds the first data source and runs it.
        /// </summary>
        private SectionReport CreateSectionReportRpx(Viewer viewer, ReportSource reportSource)
        {
            BaseActiveReport report = new BaseActiveReport();
            reportComponent = report;
            report.LoadLayout(GetReportFullName(reportSource.ReportFileName));
            report.Document.Printer.PrinterName = "";
            viewer.Document = report.Document;
            currentDocument = report.Document;

            if (reportSource.DataSources.Count > 0)
            {
                report.DataSource = reportSource.DataSources[0].Value;
            }

            report.Run(true);

            return report;
        }

        /// <summary>
        /// Loads the file straight into the viewer. reportComponent and currentDocument keep their
        /// values from the previous report.
        /// </summary>
        private void CreateSectionReportRpt(Viewer viewer, ReportSource reportSource)
        {
            viewer.LoadDocument(GetReportFullName(reportSource.ReportFileName));
        }

        private void ChangeMainToolbarStyle()
        {
            if (hasChangeMainToolbarStyle)
            {
                return;
            }
            SetWinReportStyle();
        }

        /// <summary>
        /// 设置窗体样式为WinForm
        /// 预览样式需要设置
        /// </summary>
        private void SetWinReportStyle()
        {
            // The flag is set first, so a later call to ChangeMainToolbarStyle returns early and
            // nothing is restyled or hooked twice.
            hasChangeMainToolbarStyle = true;

            // Walks the viewer's whole WinForms control tree. Toolbars with more than 20 items
            // receive the extra buttons here.
            WinForm.Control.ControlCollection win_ctrls = reportViewer.Controls;
            ChangeWinControlStyle(win_ctrls);

            reportViewer.LoadCompleted += new GrapeCity.ActiveReports.Document.LoadCompletedEventHandler(reportViewer_LoadCompleted);
        }

        /// <summary>
        /// Runs after every viewer load. It re-enables export and full screen, and enables design
        /// only for reports that isCanDesignerReport accepts.
        /// </summary>
        private void ReportLoadCompleted()
        {
            exportButton.Enabled = true;
            fullScreenButton.Enabled = true;

            if (designerButton != null)
            {
                if (isCanDesignerReport)
                {
                    designerButton.Enabled = true;
                }
                else
                {
                    designerButton.Enabled = false;
                }
            }

            if (!IsSectionReport)
            {
                ShowWaitWindow.Stop();
            }
        }

        /// <summary>
        /// 重置WinForms控件的、样式
        /// </summary>
        /// <param name="ctrls"></param>
        private void ChangeWinControlStyle(WinForm.Control.ControlCollection ctrls)
        {
            // Depth-first walk: each control is styled and then its children are visited. An
            // exception while styling one control is swallowed, so the rest of the tree is still
            // styled.
            foreach (object obj in ctrls)
            {
                WinForm.Control child = obj as WinForm.Control;
                if (child != null)
                {
                    try
                    {
                        ChangeWinControlStyle(child);
                    }
                    catch
                    {
                    }
                    if (child.Controls.Count > 0)
                    {
                        ChangeWinControlStyle(child.Controls);
                    }
                }
            }
        }

        /// <summary>
        /// The first matching type wins, in the order Panel, ToolStripPanel, ToolStrip, GroupBox.
        /// Other controls are left unchanged.
        /// </summary>
        private void ChangeWinControlStyle(WinForm.Control ctrl)
        {
            if (ctrl is WinForm.Panel)
            {
                WinForm.Panel pl = (WinForm.Panel)ctrl;
                pl.BackColor = controlBackColor;
                pl.ForeColor = controlForeColor;

                pl.BorderStyle = WinForm.BorderStyle.None;
            }
            else if (ctrl is WinForm.ToolStripPanel)
            {
                WinForm.ToolStripPanel pl = (WinForm.ToolStripPanel)ctrl;
                pl.BackColor = controlBackColor;
                pl.ForeColor = controlForeColor;

                //只有工具栏不设为透明，后面设置工具栏背景为透明
                if (pl.Height < 40)
                {
                    // Only panels shorter than 40 pixels get the alpha-220 colour. For example, a
                    // 30-pixel toolbar panel is tinted, while a 200-pixel panel stays opaque.
                    pl.BackColor = controlTransparentBackColor;
                    //调整将由于控制块大小受影响，故在此调整控制块图片的位置
                    pl.Padding = new WinForm.Padding(3, 1, 3, 3);
                }
            }
            else if (ctrl is WinForm.ToolStrip)
            {
                WinForm.ToolStrip ts = (WinForm.ToolStrip)ctrl;
                // System rendering with a transparent back colour lets the toolbar show the colour
                // of the panel behind it.
                ts.RenderMode = WinForm.ToolStripRenderMode.System;
                ts.BackColor = System.Drawing.Color.Transparent;
                ts.ForeColor = controlForeColor;

                SetToolStripChildrenStyle(ts);

                lstToolStrip.Add(ts);
            }
            else if (ctrl is WinForm.GroupBox)
            {
                WinForm.GroupBox gb = (WinForm.GroupBox)ctrl;
                // Grows the box by 20 pixels each time it is styled.
                gb.Height = gb.Height + 20;
            }
        }

        /// <summary>
        /// 修改主工具栏按钮
        /// </summary>
        /// <param name="toolStrip"></param>
        private void SetToolStripChildrenStyle(WinForm.ToolStrip toolStrip)
        {
            // Only a toolbar with more than 20 items is treated as the main one. For example, a
            // 25-item toolbar gets 18×18 icons, a hidden grip and the extra buttons, while a
            // 10-item toolbar only gets spacing and fonts. The buttons are added before the item
            // loop, so they are styled too.
            if (toolStrip.Items.Count > 0)
            {
                //工具栏高度
                if (toolStrip.Items.Count > 20)
                {
                    toolStrip.ImageScalingSize = new System.Drawing.Size(18, 18);
                    toolStrip.GripStyle = WinForm.ToolStripGripStyle.Hidden;

                    AddToolStripItem(toolStrip);
                }
                foreach (WinForm.ToolStripItem tsItem in toolStrip.Items)
                {
                    if (tsItem is WinForm.ToolStripItem)
                    {
                        WinForm.ToolStripItem item = tsItem;

                        if (tsItem is WinForm.ToolStripSeparator)
                        {
                            // Separators shrink to 1 pixel. Other items get padding and a 10-point
                            // font in their own family.
                            item.Width = 1;
                        }
                        else
                        {
                            item.Padding = new WinForm.Padding(3, 1, 3, 1);
                            item.Font = new Font(item.Font.FontFamily, 10);
                        }
                        item.Margin = new WinForm.Padding(2,0,2,3);
                    }
                }
            }
        }

        /// <summary>
        /// 设置Report按钮
        /// </summary>
        /// <param name="toolStrip"></param>
        private void AddToolStripItem(WinForm.ToolStrip toolStrip)
        {
            //export
            exportButton = new WinForm.ToolStripButton();
            // The caller guarantees more than 20 items, so index 4 exists. For example, with 21
            // items export lands at index 4 and designer at 5, and the count becomes 23, so full
            // screen is appended at index 23. All three buttons start disabled until a report
            // finishes loading.
            exportButton.Name = "Export";
            exportButton.Text = "导出";
            exportButton.Enabled = false;
            exportButton.ToolTipText = "导出报表";
            exportButton.Click += new EventHandler(exportButton_Click);

            exportButton.Image = ValdaLor.Properties.Resources.export;

            toolStrip.Items.Insert(4, exportButton);

            //designer
            designerButton = new WinForm.ToolStripButton();
            designerButton.Name = "Designer";
            designerButton.Text = "设计";
            designerButton.Enabled = false;
            designerButton.ToolTipText = "设计";
            designerButton.Click += new EventHandler(designerButton_Click);

            designerButton.Image = ValdaLor.Properties.Resources.Designer;

            toolStrip.Items.Insert(5, designerButton);

            //FullScreen
            fullScreenButton = new WinForm.ToolStripButton();
            fullScreenButton.Name = "FullScreen";

            // The text is fixed from IsFullScreen when the button is created and is not updated
            // afterwards.
            if (IsFullScreen)
            {
                fullScreenButton.Text = "退出全屏";
                fullScreenButton.ToolTipText = "退出全屏";
            }
            else
            {
                fullScreenButton.Text = "全屏";
                fullScreenButton.ToolTipText = "全屏浏览";
            }
            fullScreenButton.Enabled = false;
            fullScreenButton.Click += new EventHandler(fullScreenButton_Click);

            fullScreenButton.Image = ValdaLor.Properties.Resources.fullScreen;

            toolStrip.Items.Insert(toolStrip.Items.Count, fullScreenButton);


        }

        private void SetWpfReportStyle()
        { }

        private void SetToolBarItemStyle(ToolBar toolBar)
        {
            // Finds a ComboBox inside the WPF toolbar. If one is found, it gets a 3-pixel
            // horizontal margin and a 60-pixel width.
            System.Windows.Controls.ComboBox cmbBox = TelsaFen.Common.VisualDependency.FindVisualChildren<System.Windows.Controls.ComboBox>(toolBar);
            if (cmbBox != null)
            {
                cmbBox.Margin = new Thickness(3, 0, 3, 0);
                cmbBox.Width = 60;
            }
        }

        private SolidColorBrush GetAppTransparentBackground()
        {
            // Returns null when the resource is missing or is not a SolidColorBrush.
            return System.Windows.Application.Current.TryFindResource("HalfTransparentBackground") as SolidColorBrush;
        }

        private Color GetControlBackColor()
        {
            // Expects a WPF Color resource. A missing or non-Color resource falls back to
            // DarkGray. The alpha is dropped, so the result is always opaque.
            System.Windows.Media.Color? uiColor = System.Windows.Application.Current.TryFindResource(controlBackColorKey) as System.Windows.Media.Color?;
            if (uiColor != null)
            {
                return Color.FromArgb(uiColor.Value.R, uiColor.Value.G, uiColor.Value.B);
            }
            else
            {
                return Color.DarkGray;
            }
        }

        private Color GetControlForeColor()
        {
            // Same conversion as GetControlBackColor, with White as the fallback.
            System.Windows.Media.Color? uiColor = System.Windows.Application.Current.TryFindResource(controlForeColorKey) as System.Windows.Media.Color?;
            if (uiColor != null)
            {
                return Color.FromArgb(uiColor.Value.R, uiColor.Value.G, uiColor.Value.B);
            }
            else
            {
                return Color.White;
            }
        }

        /// <summary>
        /// 取报表文件的绝对路径
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private string GetReportFullName(string fileName)
        {
            return ReportFunctions.GetReportFullName(fileName);
        }

        /// <summary>
        /// 设置设计器按钮是否可见
        /// 在文档未生成或没有此按钮进行判断
        /// </summary>
        private void SetDesignerButtonVisible()
        {
            // Does nothing before the buttons exist. Otherwise the designer stays disabled until
            // ReportLoadCompleted re-checks isCanDesignerReport.
            if (designerButton != null)
            {
                designerButton.Enabled = false;
            }
        }

        private void OnFormatData(FieldCollection fields)
        {
            // With no handler set, the fields pass through unchanged.
            if (FormatReportData != null)
            {
                FormatReportData(fields);
            }
        }

    }
}
