/*
 * Extends the ActiveReports section report so that assigning a ReportSource loads an .rpx layout
 * and, on the first assignment only, adds a row of condition text boxes to the page header,
 * growing the header to fit. The constructor wires report events: data initialization registers
 * calculated fields plus ReportTime and ReportUser, each page start fills those two fields, and
 * each data fetch passes the field collection to the FormatData callback. ReportSource must be
 * assigned before the report runs, because page start reads its ReportUser.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GrapeCity.ActiveReports;
using GrapeCity.ActiveReports.Document;




using GrapeCity.ActiveReports.SectionReportModel;

using System.ComponentModel;
using System.Resources;
using System.Windows.Media;
using GrapeCity.ActiveReports.Data;
using ValdaLor.Helper;

namespace ValdaLor.ActiveReport
{
    public class BaseActiveReport : SectionReport
    {
        #region 附加属性

        /// <summary>
        /// 报表设置格式行事件
        /// </summary>
        public Action<FieldCollection> FormatData;

        /// <summary>
        /// 报表数据源
        /// </summary>
        private ReportSource reportSource;
        /// <summary>
        /// The setter's steps depend on each other: the layout is loaded before the condition bar
        /// is built, because the bar is added to the page header of the loaded layout.
        /// </summary>
        public ReportSource ReportSource
        {
            get
            {
                return reportSource;
            }
            internal set
            {
                reportSource = value;
                AddReportParams();
                LoadReportLayout();
                // The flag means later assignments reload the layout but never add the condition
                // text boxes again or grow the header a second time.
                if (!isSetConditionCtrl)
                {
                    //设定条件栏
                    isSetConditionCtrl = true;
                    CreateReportConditionCtrl();
                }
            }
        }

        /// <summary>
        /// 是否已设定条件栏
        /// </summary>
        private bool isSetConditionCtrl = false;

        /// <summary>
        /// 报表生成时间
        /// </summary>
        private DateTime ReportTime = DateTime.Now;

        #endregion

        #region 构造函数
     
        /// <summary>
        /// 预览报表类
        /// </summary>
        public BaseActiveReport()
        {
            InitializeComponent();
            // Subscribing in the constructor means every instance runs these handlers without
            // callers wiring them.
            this.DataInitialize += BaseActiveReport_DataInitialize;
            this.FetchData += BaseActiveReport_FetchData;
            this.PageStart += BaseActiveReport_PageStart;
            this.PageEnd += BaseActiveReport_PageEnd;
            this.ReportStart += BaseActiveReport_ReportStart;
            this.ReportEnd += BaseActiveReport_ReportEnd;
        }        

        #endregion

        #region 数据/事件设定

        /// <summary>
        /// 报表结束
        /// </summary>
        private void BaseActiveReport_ReportEnd(object sender, EventArgs e)
        {
            ValdaLor.Windows.ShowWaitWindow.Stop();

        }

        /// <summary>
        /// 报表开始
        /// </summary>
        private void BaseActiveReport_ReportStart(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 页结束
        /// </summary>
        private void BaseActiveReport_PageEnd(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 页开始
        /// </summary>
        private void BaseActiveReport_PageStart(object sender, EventArgs e)
        {
             // Setting the values at each page start means every page gets the time and user, not
             // only the first.
             SetReportCondition(sender);
            ValdaLor.Windows.ShowWaitWindow.StartPage();       
        }

        /// <summary>
        /// 报表取数据
        /// </summary>
        private void BaseActiveReport_FetchData(object sender, FetchEventArgs eArgs)
        {
            SectionReport sectionReport = sender as SectionReport;
            if (sectionReport == null)
                return;
            try
            {
                if (FormatData != null)
                {
                    // The callback receives the live field collection, so it can change or add
                    // values for the current row before it is bound.
                    FormatData(sectionReport.Fields);
                }
            }
            catch 
            {
                // Any exception from the callback is swallowed and marks end of data, so the
                // report stops at the failing row instead of throwing.
                eArgs.EOF = true;
                
            }
        }
        /// <summary>
        /// 数据初始化
        /// </summary>
        private void BaseActiveReport_DataInitialize(object sender, EventArgs e)
        {
            SectionReport sectionReport = sender as SectionReport;
            if (sectionReport != null)
            {
                //添加计算列
                foreach (Field item in sectionReport.CalculatedFields)
                {
                    // Each calculated field's name is added to the data fields so it is present
                    // with the others when rows are fetched.
                    sectionReport.Fields.Add(item.Name);
                }

                //添加报表生成时间
                if (!sectionReport.Fields.Contains("ReportTime"))
                {
                    sectionReport.Fields.Add("ReportTime");
                }
                //添加报表生成人
                if (!sectionReport.Fields.Contains("ReportUser"))
                {
                    sectionReport.Fields.Add("ReportUser");
                }
            }         
        }

        /// <summary>
        /// 加载报表布局
        /// </summary>
        private void LoadReportLayout()
        {
            // Nothing is loaded when the name is null or empty, or when ".rpx" appears nowhere in
            // it, so the layout built by InitializeComponent remains.
            if (!string.IsNullOrEmpty(ReportSource.ReportFileName))
            {
                if (ReportSource.ReportFileName.LastIndexOf(".rpx") >= 0)
                {
                    this.LoadLayout(ReportFunctions.GetReportFullName(this.ReportSource.ReportFileName));
                }
            }

            Document.Printer.PrinterName = "";
        }
            
        /// <summary>
        /// 添加参数
        /// </summary>
        private void AddReportParams()
        {
        }

        /// <summary>
        /// 设置生成时间和生成人
        /// </summary>
        /// <param name="sender"></param>
        private void SetReportCondition(object sender)
        {
            SectionReport sectionReport = sender as SectionReport;
            if (sectionReport == null)
                return;
            if (sectionReport.Fields.Contains("ReportTime"))
            {
                // The time stored when the report object was built is shown to the minute, so it
                // stays the same on every page.
                sectionReport.Fields["ReportTime"].Value = ReportTime.ToString("yyyy-MM-dd HH:mm");
            }
            if (sectionReport.Fields.Contains("ReportUser"))
            {
                // An empty or null user leaves the field's current value unchanged.
                if (!string.IsNullOrEmpty(this.ReportSource.ReportUser))
                {
                    sectionReport.Fields["ReportUser"].Value = this.ReportSource.ReportUser;
                }
            }
        }

        /// <summary>
        /// 创建条件栏
        /// </summary>
        private void CreateReportConditionCtrl()
        {
            // Sections are matched by type name; a layout without a page header gets no condition
            // bar.
            Section pageHeader = GetReportSection(typeof(PageHeader).Name);
            if (pageHeader != null)
            {
                // The boxes start at the header's old bottom edge, and the returned height is
                // added so they fall inside the header.
                float add = AddConditionFileds((PageHeader)pageHeader, pageHeader.Height);
                pageHeader.Height += add;
            }
        }
        
        /// <summary>
        /// 添加实际条件查询栏
        /// </summary>
        /// <param name="pageHeader"></param>
        /// <param name="startPositonY"></param>
        /// <returns></returns>
        private float AddConditionFileds(PageHeader pageHeader, float startPositonY)
        {
            // With no conditions the header still grows by 0.05; each condition row adds 0.22 on
            // top of the first row's 0.22.
            float add = 0.05F;
            if (ReportSource.ReportConditions != null && ReportSource.ReportConditions.Count > 0)
            {
                startPositonY += 0.05F;
                add = 0.22F;
                // One shared width for all keys and one for all values makes every pair the same
                // size, so pairs line up in columns; null values are left out of the measurement.
                float keywidth = ReportFunctions.GetTextWidth(ReportSource.ReportConditions.Keys);
                float valuewidth = ReportFunctions.GetTextWidth(ReportSource.ReportConditions.Values.Where(v => v != null));

                float x = 0;
                foreach (KeyValuePair<string, string> con in ReportSource.ReportConditions)
                {
                    // Example with PrintWidth 6.5, key width 1 and value width 2: pairs go at x=0
                    // and x=3, the third would end at 9, so it wraps to x=0 one row down and the
                    // returned height becomes 0.44.
                    if (x + keywidth + valuewidth > PrintWidth)
                    {
                        x = 0;
                        startPositonY += 0.22F;
                        add += 0.22F;
                    }
                    //key
                    TextBox txtbox = GetFiledTextBox();
                    txtbox.Alignment = GrapeCity.ActiveReports.Document.Section.TextAlignment.Right;
                    // The key is right-aligned with a colon so it sits against its left-aligned
                    // value.
                    txtbox.Text = con.Key + ":";                   
                    txtbox.Width = keywidth;
                    txtbox.Location = new System.Drawing.PointF(x, startPositonY);
                    
                    pageHeader.Controls.Add(txtbox);

                    x += keywidth;
                    txtbox = GetFiledTextBox();
                    txtbox.Alignment = GrapeCity.ActiveReports.Document.Section.TextAlignment.Left;
                    txtbox.Text = con.Value;
                    txtbox.Width = valuewidth;
                    txtbox.Location = new System.Drawing.PointF(x, startPositonY);
                    pageHeader.Controls.Add(txtbox);
                    x += valuewidth;
                }
            }
            return add;
        }

        /// <summary>
        /// 获取查询条件字段
        /// </summary>
        /// <returns></returns>
        private TextBox GetFiledTextBox()
        {
            TextBox txt = new TextBox();
            // Each box gets its own 10 pt Arial font, matching the Normal style set in
            // InitializeComponent.
            System.Drawing.Font lfont = new System.Drawing.Font("Arial", 10, System.Drawing.GraphicsUnit.Point);
            txt.Font = lfont;
            txt.VerticalAlignment = GrapeCity.ActiveReports.Document.Section.VerticalTextAlignment.Middle;
            txt.Padding = new PaddingEx(0, 1, 0, 1);
            
            return txt;
        }

        /// <summary>
        /// 获取报表内容节点
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        private Section GetReportSection(string typeName)
        {
            // The first section whose type name matches is returned, or null if none does.
            foreach (Section section in this.Sections)
            {
                if (section.Type.ToString() == typeName)
                {
                    return section;
                }
            }
            return null;
        }

        #endregion

        #region ActiveReports设计器代码
	
        /// <summary>
        /// Sets up the default 8.5 by 11 page and the Normal and Heading styles used when no .rpx
        /// layout is loaded.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BaseActiveReport));
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color: Black; text-align: left; vertical-align: top; ddo-char-set: 1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-size: 16pt; font-style: normal; font-weight: bold", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-style: italic; font-weight: bold", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-size: 13pt; font-style: normal; font-weight: bold", "Heading3", "Normal"));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #endregion
    }
}
