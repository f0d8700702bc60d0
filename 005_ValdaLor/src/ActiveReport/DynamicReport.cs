/*
 * Builds an ActiveReports section report at run time from rows of column definitions and optional
 * grouping fields, and opens it in a viewer window. Callers add rows with CreateRow and groups
 * with GroupBy. CreateReport then sorts columns, passes this report to each group, sets up the
 * page, adds the stack of sections and fills each section in turn. The sections run page header,
 * one group header per group (or a single default one), detail, the group footers in reverse
 * order, then page footer, and later steps find them again by name. Layout shares one cursor,
 * lastLocation, which the placement helpers read and move, and column titles are laid out first so
 * they can record the sizes that detail and summary boxes reuse.
 */
using GrapeCity.ActiveReports;
using GrapeCity.ActiveReports.Document.Section;
using GrapeCity.ActiveReports.SectionReportModel;
using ValdaLor.Helper;
using SolteVan.Windows;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;

namespace ValdaLor.ActiveReport
{
    /// <summary>
    /// Holds the report definition that callers build up and turns it into a SectionReport; every
    /// layout helper works on the report stored in sectionReport.
    /// </summary>
    public class DynamicReport
    {
        /// <summary>
        /// Row definitions in creation order; each row's RowIndex equals its position at creation,
        /// and the row count also sets section heights and the height of row-spanning titles.
        /// </summary>
        public List<DynamicRow> Rows { get; set; }
        /// <summary>
        /// Grouping fields in the order GroupBy was called; the first one becomes the outermost
        /// group header and the last footer added.
        /// </summary>
        public List<DynamicGroup> Groups { get; set; }
        /// <summary>
        /// Supplies the report title and the condition key/value pairs used for the header.
        /// </summary>
        public ReportSource ReportSource { get; set; }
        /// <summary>
        /// Paper kind, orientation and print width applied by SetReportPage; the constructor
        /// defaults to A4 landscape.
        /// </summary>
        public PagerSize PagerSize { get; set; }

        /// <summary>
        /// Layout cursor in inches shared by the Get...Location helpers: left-to-right helpers
        /// return it and then advance X, right-aligned helpers overwrite it with the box they
        /// return, and IncreaseRowLocation and ResetLocation move it between rows and sections.
        /// </summary>
        private PointF lastLocation = new PointF(0, 0);
        /// <summary>
        /// Report being built; CreateReport sets it, and every helper that adds sections or reads
        /// PrintWidth needs it set first.
        /// </summary>
        private SectionReport sectionReport;
              
        public DynamicReport(ReportSource reportSource)
        {
            Rows = new List<DynamicRow>();
            Groups = new List<DynamicGroup>();
            this.ReportSource = reportSource;
            this.PagerSize = new PagerSize(PaperKind.A4, GrapeCity.ActiveReports.Document.Section.PageOrientation.Landscape);
        }

        /// <summary>
        /// Hands this definition to ActiveReportWindow and asks that window to show the report.
        /// </summary>
        public void ShowReport()
        {
            var report = new ActiveReportWindow(this);
            report.ShowReport();
        }

        /// <summary>
        /// The new row's index is the row count before adding, so rows are numbered 0, 1, 2 in call
        /// order; the caller adds columns through the returned row.
        /// </summary>
        public DynamicRow CreateRow()
        {
            var rowIndex = Rows.Count;
            var row = new DynamicRow(rowIndex);
            Rows.Add(row);
            return row;
        }

        /// <summary>
        /// Appends a group keyed by a data field; that field name is later used to name the group's
        /// header and footer sections and to find them again.
        /// </summary>
        public DynamicGroup GroupBy(string disPlayText, string dataFiled)
        {
            var group = new DynamicGroup(disPlayText, dataFiled);
            Groups.Add(group);
            return group;
        }

        /// <summary>
        /// Order matters: columns are sorted and groups prepared before layout, sectionReport must
        /// be set before any helper runs, and sections must exist before CreateReportFileds looks
        /// them up by name.
        /// </summary>
        internal BaseActiveReport CreateReport()
        {
            SetGroupColumns();
            BaseActiveReport report = new BaseActiveReport();
            this.sectionReport = report;
            SetReportPage();
            CreateReportSection();
            CreateReportFileds();
            return report;
        }

        /// <summary>
        /// 创建报表块，目前五个
        /// </summary>
        private void CreateReportSection()
        {
            // These names are the keys that AddHeaderFileds, AddDetailFileds and AddFooterFileds
            // use to find the sections again.
            var headSection = new GrapeCity.ActiveReports.SectionReportModel.PageHeader() { Name = "Report_Header" };
            sectionReport.Sections.Add(headSection);
            // Group headers go between the page header and the detail, and group footers after the
            // detail, so the groups nest around the detail rows.
            AddGroupHeader();
            var detailSection = new GrapeCity.ActiveReports.SectionReportModel.Detail() { Name = "Report_Detail"};
            sectionReport.Sections.Add(detailSection);
            AddGroupFooter();
            var footerSection = new GrapeCity.ActiveReports.SectionReportModel.PageFooter() { Name = "Report_Footer" };
            sectionReport.Sections.Add(footerSection);
        }

        /// <summary>
        /// 设置固定列数据
        /// </summary>
        private void SetGroupColumns()
        {
            // Orders each row's columns by ColumnIndex, so the left-to-right layout follows the
            // declared indexes rather than the order in which columns were added.
            foreach (DynamicRow row in Rows)
            {
                row.SortColumn();
            }
            foreach (DynamicGroup group in Groups)
            {
                group.FixedToColumns(this);
            }
        }

        /// <summary>
        /// 设置页面页边距和打印大小
        /// </summary>
        private void SetReportPage()
        {
            // Quarter-inch margins on every side; PrintWidth below comes from PagerSize and is not
            // derived from these margins.
            sectionReport.PageSettings.Margins = new GrapeCity.ActiveReports.Document.Section.Margins(0.25f, 0.25f, 0.25f, 0.25f);
            sectionReport.PageSettings.PaperKind = this.PagerSize.PaperKind;
            sectionReport.PageSettings.Orientation = this.PagerSize.Orientation;
            sectionReport.PrintWidth = (float)this.PagerSize.PrintWidth;
        }

        /// <summary>
        /// 添加分组的头
        /// </summary>
        private void AddGroupHeader()
        {
            if (Groups != null && Groups.Count > 0)
            {
                // Headers are added in Groups order, so the first group is outermost; each is
                // named after its field so group summaries can point at it.
                this.Groups.ForEach(item =>
                {
                    // Zero height with CanGrow lets the header grow to fit the column titles
                    // placed later; RepeatStyle.OnPage repeats it on each page, and FirstDetail
                    // keeps it with the first detail row.
                    var groupHeader = new GrapeCity.ActiveReports.SectionReportModel.GroupHeader()
                    {
                        Height = 0,
                        Name = "Report_Group_Header_" + item.DataFiled,
                        DataField = item.DataFiled,
                        GroupKeepTogether = GrapeCity.ActiveReports.SectionReportModel.GroupKeepTogether.FirstDetail,
                        RepeatStyle = GrapeCity.ActiveReports.SectionReportModel.RepeatStyle.OnPage,
                        CanGrow = true
                    };                    
                    sectionReport.Sections.Add(groupHeader);
                });
            }
            else
            {
                // Without groups one unnamed header is still added, so GetTitleGroupHeader has a
                // section to hold the column titles.
                var groupHeader = new GrapeCity.ActiveReports.SectionReportModel.GroupHeader()
                {
                    Height = 0,
                    GroupKeepTogether = GrapeCity.ActiveReports.SectionReportModel.GroupKeepTogether.FirstDetail,
                    RepeatStyle = GrapeCity.ActiveReports.SectionReportModel.RepeatStyle.OnPage,
                    CanGrow = true
                };
                sectionReport.Sections.Add(groupHeader);
            }
        }

        /// <summary>
        /// 添加分组尾
        /// </summary>
        private void AddGroupFooter()
        {
            if (Groups != null && Groups.Count > 0)
            {
                // Footers are added from the last group to the first, mirroring the header order
                // so the innermost group's footer comes right after the detail.
                for (int i = Groups.Count - 1; i >= 0; i--)
                {
                    DynamicGroup item = Groups[i];
                    var groupFooter = new GrapeCity.ActiveReports.SectionReportModel.GroupFooter()
                    {
                        Name = "Report_Group_Footer_" + item.DataFiled,
                        KeepTogether = true,
                    };
                    if (i == 0)
                    {
                        groupFooter.NewPage = NewPage.After;
                    }
                    else
                    {
                        groupFooter.NewPage = NewPage.After;
                    }
                    groupFooter.Height = 0;
                    sectionReport.Sections.Add(groupFooter);
                }
                
            }
            else
            {
                // Only group-specific footer names are looked up when fields are added, so this
                // default footer gets no controls and only adds the page break after it.
                var groupFooter = new GrapeCity.ActiveReports.SectionReportModel.GroupFooter()
                {
                    Name = "Report_Group_Footer",
                    KeepTogether = true,
                    Height = 0,
                    NewPage= NewPage.After
                };
                sectionReport.Sections.Add(groupFooter);
            }
        }

        /// <summary>
        /// 创建报表中每个段里面的字段
        /// </summary>
        private void CreateReportFileds()
        {
            // Column titles must be laid out before the detail and group footers, because
            // AddGroupHeaderColumns stores the widths, heights and positions those steps reuse.
            AddHeaderFileds();
            AddGroupHeaderColumns();
            AddDetailFileds();
            AddGroupFooterFileds();
            AddFooterFileds();
        }

        /// <summary>
        /// 添加头部字段
        /// </summary>
        private void AddHeaderFileds()
        {
            var pageHeader = GetReportSection("Report_Header") as GrapeCity.ActiveReports.SectionReportModel.PageHeader;
            if (pageHeader != null)
            {
                // The title is centered across the print width at the top of the header.
                TextBox txt = GetTitleTextBox();
                txt.Text = ReportSource.ReportName;
                pageHeader.Controls.Add(txt);

                var txtBatchPrintTime = GetFiledTextBox();
                txtBatchPrintTime.Text = "ReportTime";
                // The box is bound to the ReportTime data field.
                txtBatchPrintTime.DataField = "ReportTime";
                txtBatchPrintTime.Width = ReportFunctions.PixelToInch(110);
                // While lastLocation.X is 0, this puts the box flush with the right print edge (X
                // = PrintWidth - width), and the cursor now holds this box's position.
                txtBatchPrintTime.Location = GetRightLocation(sectionReport.PrintWidth, txtBatchPrintTime.Width);
                pageHeader.Controls.Add(txtBatchPrintTime);

                var txtBatchPrintTimeLable = GetFiledTextBox();
                txtBatchPrintTimeLable.Alignment = GrapeCity.ActiveReports.Document.Section.TextAlignment.Right;
                txtBatchPrintTimeLable.Text = "时间:";
                txtBatchPrintTimeLable.Width = ReportFunctions.PixelToInch(38);
                // Places the label directly left of the time box: X = cursor X - label width.
                txtBatchPrintTimeLable.Location = GetRightLocation(txtBatchPrintTimeLable.Width);
                pageHeader.Controls.Add(txtBatchPrintTimeLable);

            }
        }

        /// <summary>
        /// 添加查询条件
        /// </summary>
        /// <param name="pageHeader"></param>
        /// <param name="startPositonY"></param>
        /// <returns>总高度</returns>
        private float AddConditionFileds(GrapeCity.ActiveReports.SectionReportModel.PageHeader pageHeader, float startPositonY)
        {
            // Lays condition pairs left to right and wraps them into lines, then returns the total
            // height used; with no conditions it adds nothing and returns 0.05.
            float totalHeight = 0.05f;
            if (this.ReportSource.ReportConditions != null && this.ReportSource.ReportConditions.Count > 0)
            {
                startPositonY += 0.05f;
                totalHeight = 0.22f;

                // Every label cell and value cell uses the same widths, so the pairs line up in
                // columns across wrapped lines.
                var conditionLableWidth = GetConditionLabelWidth();
                var conditionValueWidth = GetConditionValueWidth();

                var startPositonX = 0f;
                foreach (var item in this.ReportSource.ReportConditions)
                {
                    //超出画布高度，增加行高
                    if (startPositonX + conditionLableWidth + conditionValueWidth > this.sectionReport.PrintWidth)
                    {
                        // For example, with PrintWidth 10 and pairs 4 wide, the third pair would
                        // reach 12, so it starts a new line at X 0; five conditions then give 0.22
                        // + 2 × 0.22 = 0.66.
                        startPositonX = 0f;
                        startPositonY += 0.22f;
                        totalHeight += 0.22f;
                    }

                    //标签
                    var condtionLableTextBox = GetFiledTextBox();
                    condtionLableTextBox.Alignment = GrapeCity.ActiveReports.Document.Section.TextAlignment.Right;
                    condtionLableTextBox.Text = item.Key + ":";
                    condtionLableTextBox.Width = conditionLableWidth;
                    condtionLableTextBox.Location = new PointF(startPositonX, startPositonY);
                    pageHeader.Controls.Add(condtionLableTextBox);

                    startPositonX += conditionLableWidth;

                    //内容
                    var condtionValueTextBox = GetFiledTextBox();
                    condtionValueTextBox.Alignment = GrapeCity.ActiveReports.Document.Section.TextAlignment.Left;
                    condtionValueTextBox.Text = item.Value;
                    condtionValueTextBox.Width = conditionValueWidth;
                    condtionValueTextBox.Location = new PointF(startPositonX, startPositonY);
                    pageHeader.Controls.Add(condtionValueTextBox);

                    startPositonX += conditionValueWidth;
                }
            }
            return totalHeight;
        }

        /// <summary>
        /// 添加头部标题字段
        /// </summary>
        private void AddGroupHeaderColumns()
        {
            // Resets the cursor so the titles start at the top-left of the section.
            ResetLocation();
            // Titles go into the last group header, which is the innermost one, or into the single
            // default header when there are no groups.
            var pageHead = GetTitleGroupHeader();
            if (pageHead != null)
            {
                // Top rule at Y 0; the separator after the loop sits at Rows.Count × 0.22 (for
                // example 0.44 for two rows), matching the header height set below.
                var top = GetHorizontalLine(0);
                pageHead.Controls.Add(top);

                foreach (var row in Rows)
                {
                    foreach (var col in row.Columns)
                    {
                        // Creating the title box also places it and stores its size and position
                        // on the column.
                        var txt = GetFiledTitleTextBox(col);
                        pageHead.Controls.Add(txt);
                    }
                    //添加一行
                    IncreaseRowLocation();
                }

                //分隔符
                var middle = GetHorizontalLine(Rows.Count);
                pageHead.Controls.Add(middle);
                pageHead.Height = Rows.Count * 0.22f;
            }
        }
        /// <summary>
        /// 添加主体信息
        /// </summary>
        private void AddDetailFileds()
        {
            // The cursor is reset, but the detail boxes take their size and position from values
            // stored on each column during title layout.
            ResetLocation();
            var detail = GetReportSection("Report_Detail") as GrapeCity.ActiveReports.SectionReportModel.Detail;
            if (detail != null)
            {
                foreach (var row in Rows)
                {
                    foreach (var col in row.Columns)
                    {
                        // Reuses the column's stored width and height, so each value lines up
                        // under its title.
                        var txt = GetFiledTextBox(col);                        
                        detail.Controls.Add(txt);
                    }
                    //添加一行
                    IncreaseRowLocation();
                }             

                // Rule at the bottom of the detail band, under each record.
                var bottom = GetHorizontalLine(Rows.Count);
                detail.Controls.Add(bottom);               
                detail.Height = Rows.Count * 0.22f;
            }
        }

        /// <summary>
        /// 添加分组尾的字段
        /// </summary>
        private void AddGroupFooterFileds()
        {
            if (Groups.Count>0)
            {
                foreach (var item in Groups)
                {
                    ResetLocation();
                    
                    // Finds this group's footer by its field name; a group with no summary
                    // columns, or whose footer is not found, gets no controls.
                    var pageFooter = GetReportSection("Report_Group_Footer_" + item.DataFiled) as GrapeCity.ActiveReports.SectionReportModel.GroupFooter;
                    try
                    {
                        if (pageFooter != null && item.FuncColumns.Count > 0)
                        {
                            TextBox txt = null;
                            // Each entry pairs a column with the summary function applied to it.
                            foreach (var col in item.FuncColumns)
                            {
                                txt = GetFiledTextBox(col.Key);
                                // The name joins the function, the group field and the column
                                // field, so the same column summarized in several groups still
                                // gets distinct control names.
                                txt.Name = "txt" + col.Value.ToString() + item.DataFiled + "Of" + col.Key.DataFiled;
                                // For a single-row group every summary sits at Y 0.01; otherwise
                                // each summary keeps its column's Y, shifted down by 0.01.
                                if (item.RowSpan == 1)
                                {
                                    txt.Location = new PointF(txt.Location.X, 0.01f);
                                }
                                else
                                {
                                    txt.Location = new PointF(txt.Location.X, txt.Location.Y + 0.01f);
                                }
                                
                                // Links the summary to the header that AddGroupHeader named after
                                // this group, and restarts the total for each new group value.
                                txt.SummaryFunc = col.Value;
                                txt.SummaryGroup = "Report_Group_Header_" + item.DataFiled;
                                txt.SummaryRunning = GrapeCity.ActiveReports.SectionReportModel.SummaryRunning.Group;
                                pageFooter.Controls.Add(txt);
                            }
                             
                            //添加分组列标题
                            var location = new PointF(item.FuncColumns.Keys.Min(column => column.Location.X),0.01f);

                            txt = GetColumnHeaderTextBox();
                            txt.Name = "txtTotal" + item.DataFiled;
                            txt.Alignment = GrapeCity.ActiveReports.Document.Section.TextAlignment.Right;
                            txt.Width = 1.0f;
                            txt.Location = GetRightLocation(txt.Width, location);
                            txt.Text = item.DisplayText;
                            pageFooter.Controls.Add(txt);

                            // The height leaves 0.02 below the rows, and the rule sits at RowSpan
                            // × 0.22; for example, with RowSpan 2 the rule is at 0.44 in a
                            // 0.46-high footer.
                            pageFooter.Height = 0.22F * item.RowSpan + 0.02F;
                            var bottom = GetHorizontalLine(item.RowSpan);
                            pageFooter.Controls.Add(bottom);
                            
                        }
                    }
                    catch (Exception ex)
                    {
                        // An error in one group is shown to the user, and the loop moves on to the
                        // next group.
                        MsgBox.Error("Dynamic report create column has error. msg:" + ex.Message);
                        
                    }
                    
                    
                    
                }
            }
        }

        /// <summary>
        /// 增加页脚（页码信息）
        /// </summary>
        private void AddFooterFileds()
        {
            // Resetting the cursor makes the page-number box end at the right print edge: X =
            // PrintWidth - 2.738.
            ResetLocation();
            var pageFooter = GetReportSection("Report_Footer") as GrapeCity.ActiveReports.SectionReportModel.PageFooter;
            if (pageFooter != null)
            {
                var reportInfo1 = new GrapeCity.ActiveReports.SectionReportModel.ReportInfo();
                reportInfo1.Name = "reportInfo1";
                reportInfo1.ClassName = "Heading3";
                // ActiveReports fills in the current page number and the total page count.
                reportInfo1.FormatString = "第 {PageNumber} 页，共 {PageCount} 页";
                reportInfo1.Style = "font-family: Microsoft YaHei; font-size: 10pt; font-weight: normal; text-align: right; vertical-align: middle; ddo-char-set: 1";
                reportInfo1.Width = 2.738F;
                reportInfo1.Location = GetRightLocation(sectionReport.PrintWidth, reportInfo1.Width);
                reportInfo1.Alignment = TextAlignment.Right;
                pageFooter.Controls.Add(reportInfo1);
                
                pageFooter.Height = 0.22f;
            }

        }

        /// <summary>
        /// 获取报表段
        /// </summary>
        /// <param name="sectionName"></param>
        /// <returns></returns>
        private GrapeCity.ActiveReports.SectionReportModel.Section GetReportSection(string sectionName)
        {
            // Returns the first section with that name, or null; callers check the cast result
            // before adding controls.
            foreach (GrapeCity.ActiveReports.SectionReportModel.Section item in this.sectionReport.Sections)
            {
                if (item.Name == sectionName)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取标题组
        /// </summary>
        /// <returns></returns>
        private GrapeCity.ActiveReports.SectionReportModel.GroupHeader GetTitleGroupHeader()
        {
            // Scans from the end, so it returns the group header closest to the detail section.
            for (int i = this.sectionReport.Sections.Count - 1; i >= 0; i--)
            {
                if (this.sectionReport.Sections[i] is GrapeCity.ActiveReports.SectionReportModel.GroupHeader)
                {
                    return this.sectionReport.Sections[i] as GrapeCity.ActiveReports.SectionReportModel.GroupHeader;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取标签的最大长度
        /// </summary>
        /// <returns></returns>
        private float GetConditionLabelWidth()
        {
            // Measures across all condition keys, so one long key widens every label cell.
            return ReportFunctions.GetTextWidth(this.ReportSource.ReportConditions.Keys);
        }

        /// <summary>
        /// 获取查询条件的最大长度
        /// </summary>
        /// <returns></returns>
        private float GetConditionValueWidth()
        {
            // Null values are left out of the measurement.
            return ReportFunctions.GetTextWidth(this.ReportSource.ReportConditions.Values.Where(v => v != null));
        }

        /// <summary>
        /// 水平线
        /// </summary>
        /// <returns></returns>
        private GrapeCity.ActiveReports.SectionReportModel.Line GetHorizontalLine(int rowCount = 1)
        {
            // Full-width rule whose Y is rowCount × 0.22, the bottom edge of that many rows.
            var line = new GrapeCity.ActiveReports.SectionReportModel.Line();
            line.Location = new PointF(0, rowCount * 0.22f);
            line.Width = sectionReport.PrintWidth;
            line.LineWeight = 1f;
            line.LineColor = System.Drawing.Color.Black;
            return line;

        }

        /// <summary>
        /// 报表主标题文本框
        /// </summary>
        /// <returns></returns>
        private TextBox GetTitleTextBox()
        {
            var txt = new TextBox();
            Font font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            txt.Font = font;
            txt.Alignment = GrapeCity.ActiveReports.Document.Section.TextAlignment.Center;
            txt.VerticalAlignment = GrapeCity.ActiveReports.Document.Section.VerticalTextAlignment.Middle;
            txt.Size = new System.Drawing.SizeF(ReportFunctions.PixelToInch(700), ReportFunctions.PixelToInch(30));
            // Centers using the same 700 px width given to the box: X = round((PrintWidth - width)
            // / 2, 3); for example, (10 - 7) / 2 = 1.5.
            txt.Location = GetCenterLocation(sectionReport.PrintWidth,700);
            txt.Padding = new GrapeCity.ActiveReports.PaddingEx(0, 1, 0, 1);
            return txt;
        }

        /// <summary>
        /// 字段标题文本框
        /// </summary>
        /// <returns></returns>
        private TextBox GetColumnHeaderTextBox()
        {
            var txt = new TextBox();
            Font font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            txt.Font = font;
            txt.VerticalAlignment = GrapeCity.ActiveReports.Document.Section.VerticalTextAlignment.Middle;
            txt.Padding = new GrapeCity.ActiveReports.PaddingEx(0, 1, 0, 1);
            return txt;
        }

        /// <summary>
        /// 报表字段文本框
        /// </summary>
        /// <returns></returns>
        private TextBox GetFiledTextBox()
        {
            var txt = new TextBox();
            Font font = new System.Drawing.Font("Arial", 10F, System.Drawing.GraphicsUnit.Point);
            txt.Font = font;
            txt.VerticalAlignment = GrapeCity.ActiveReports.Document.Section.VerticalTextAlignment.Middle;
            txt.Padding = new GrapeCity.ActiveReports.PaddingEx(0, 1, 0, 1);
            return txt;
        }

        /// <summary>
        /// 报表分组字段标题文本框
        /// </summary>
        /// <returns></returns>
        private TextBox GetFiledTitleTextBox(DynamicColumn dynamicColumn)
        {
            var txt = new TextBox();
            Font font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            txt.Font = font;
            txt.VerticalAlignment = GrapeCity.ActiveReports.Document.Section.VerticalTextAlignment.Middle;
            txt.Alignment = dynamicColumn.Alignment;
            txt.Text = dynamicColumn.DisplayText;
            txt.Padding = new GrapeCity.ActiveReports.PaddingEx(0, 1, 0, 1);

            //宽度
            if (dynamicColumn.ColumnSpan > 1)
            {
                txt.Width = GetColumnSpanWidth(dynamicColumn);
            }
            else
            {
                txt.Width = ReportFunctions.PixelToInch(dynamicColumn.Length);
            }

            //高度和位置
            if (dynamicColumn.RowSpan > 1)
            {
                txt.Height = 0.22f * this.Rows.Count;
                txt.Location = GetSpanRowLocaion(dynamicColumn.RowIndex, txt.Width);
            }
            else
            {
                txt.Height = 0.22f;
                txt.Location = GetLeftLocation(txt.Width);
            }

            #region 保存数据值
            // The full width, height and position are stored on the column before the width is
            // trimmed; detail boxes and group summaries read these values.
            dynamicColumn.ActualWidth = txt.Width;
            dynamicColumn.ActualHeigth = txt.Height;
            dynamicColumn.Location = txt.Location;
            #endregion

           
            // Trims 0.05 so neighbouring boxes do not touch; detail boxes trim the same amount
            // from the stored width, so both end up equal.
            txt.Width = txt.Width - 0.05f;
            
            return txt;
        }

        /// <summary>
        /// 报表分组字段文本框
        /// </summary>
        /// <returns></returns>
        private TextBox GetFiledTextBox(DynamicColumn dynamicColumn)
        {
            var txt = new TextBox();
            Font font = new System.Drawing.Font("Arial", 10F, System.Drawing.GraphicsUnit.Point);
            txt.Font = font;
            txt.VerticalAlignment = GrapeCity.ActiveReports.Document.Section.VerticalTextAlignment.Middle;
            txt.Alignment = dynamicColumn.Alignment;


            txt.DataField = dynamicColumn.DataFiled;
            // Named after the data field; group summaries rename their copies so they do not
            // clash.
            txt.Name = "txt" + dynamicColumn.DataFiled;
            // The size comes from the values stored on the column during title layout.
            txt.Width = dynamicColumn.ActualWidth;
            txt.Height = dynamicColumn.ActualHeigth;
            txt.Location = dynamicColumn.ActualLocation;
            txt.Width = txt.Width - 0.05f;

            txt.Padding = new GrapeCity.ActiveReports.PaddingEx(0, 1, 0, 1);
            return txt;
        }

        /// <summary>
        /// Sums the pixel Lengths of the matching columns in another row and converts the total to
        /// inches.
        /// </summary>
        private float GetColumnSpanWidth(DynamicColumn dynamicColumn)
        {
            var otherRow = GetNotHimselfRow(dynamicColumn);
            var totalWidth = 0;
            var haveMaching = true;
            if (otherRow != null)
            {
                // Covers indexes ColumnIndex to ColumnIndex + ColumnSpan - 1; for example, index 1
                // with span 2 adds the lengths at indexes 1 and 2, say 80 + 60 = 140 px.
                for (int i = dynamicColumn.ColumnIndex; i < dynamicColumn.ColumnIndex + dynamicColumn.ColumnSpan; i++)
                {
                    //匹配相同的列
                    var col = otherRow.Columns.Find(col1 => col1.ColumnIndex == i);
                    if (col == null)
                    {
                        // If any covered index is missing from the other row, the sum is dropped
                        // and the column's own Length is used instead.
                        haveMaching = false;
                        break;
                    }
                    else
                    {
                        totalWidth += col.Length;
                    }
                }
            }
            if (haveMaching)
            {
                return ReportFunctions.PixelToInch(totalWidth);
            }
            else
            {
                return ReportFunctions.PixelToInch(dynamicColumn.Length);
            }
        }

        /// <summary>
        /// Returns the first row with a different RowIndex, or null when no such row exists.
        /// </summary>
        private DynamicRow GetNotHimselfRow(DynamicColumn dynamicColumn)
        {
            foreach (var item in this.Rows)
            {
                if (item.RowIndex != dynamicColumn.RowIndex)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取的试图中心的坐标
        /// </summary>
        /// <param name="totalWidth"></param>
        /// <param name="pixel"></param>
        /// <returns></returns>
        private PointF GetCenterLocation(float totalWidth, int pixel)
        {
            var width = ReportFunctions.PixelToInch(pixel);

            PointF summaryLocation = new PointF()
            {
                Y = 0,
                X = (float)Math.Round((totalWidth - width) / 2, 3)
            };
            return summaryLocation;
        }

        /// <summary>
        /// Right-aligns against totalWidth minus the cursor X, then stores the result as the cursor
        /// so the next GetRightLocation(width) can place a box to its left.
        /// </summary>
        private PointF GetRightLocation(float totalWidth, float width)
        {
            PointF summaryLocation = new PointF()
            {
                Y = 0,
                X = (totalWidth - width - lastLocation.X)
            };
            lastLocation = summaryLocation;
            return summaryLocation;
        }

        /// <summary>
        /// Places a box directly left of the last right-aligned box: X = cursor X - width, Y = 0.
        /// </summary>
        private PointF GetRightLocation(float width)
        {
            PointF summaryLocation = new PointF()
            {
                Y = 0,
                X = lastLocation.X - width
            };
            lastLocation = summaryLocation;
            return summaryLocation;
        }

        /// <summary>
        /// Places a box that ends at rightLocation.X and keeps its Y, then makes that box the
        /// cursor.
        /// </summary>
        private PointF GetRightLocation(float width, PointF rightLocation)
        {
            PointF summaryLocation = new PointF()
            {
                Y = rightLocation.Y,
                X = rightLocation.X - width
            };
            lastLocation = summaryLocation;
            return summaryLocation;
        }

        /// <summary>
        /// Returns the cursor and then moves X right by width: starting from (0,0), widths 1.2 and
        /// 0.8 give X 0 and 1.2 and leave the cursor at 2.0.
        /// </summary>
        private PointF GetLeftLocation(float width)
        {
            PointF summaryLocation = new PointF()
            {
                Y = lastLocation.Y,
                X = lastLocation.X
            };

            lastLocation.X += width;
            return summaryLocation;
        }


        /// <summary>
        /// The box starts at row max(rowIndex - 1, 0): rowIndex 0 or 1 gives Y 0, and rowIndex 2
        /// gives Y 0.22; X comes from the cursor, which then moves right by width.
        /// </summary>
        private PointF GetSpanRowLocaion(int rowIndex, float width)
        {
            PointF summaryLocation = new PointF()
            {
                Y = 0.22f * Math.Max(rowIndex - 1, 0),
                X = lastLocation.X
            };
            lastLocation.X += width;
            return summaryLocation;
        }

        /// <summary>
        /// Starts the next row: X goes back to 0 and Y moves down one 0.22-inch row by default.
        /// </summary>
        private void IncreaseRowLocation(float value = 0.22f)
        {
            this.lastLocation.X = 0;
            this.lastLocation.Y += value;
        }

        private void ResetLocation()
        {
            this.lastLocation.X = 0;
            this.lastLocation.Y = 0;
        }


    }
}
