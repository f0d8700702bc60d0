/*
 * These tests build section reports from DynamicReport definitions: rows of columns, optional
 * groups with summaries, and a ReportSource. CreateReport turns a definition into a
 * BaseActiveReport whose sections and text boxes are then checked in inches. Column widths are
 * given in pixels and converted as by ReportFunctions.PixelToInch (200 px gives 2.067 in). Each
 * box is 0.05 in narrower than its column, and each row is 0.22 in high. Further tests cover group
 * summary placement, paper sizes and the query-condition header filled when ReportSource is
 * assigned.
 */
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using GrapeCity.ActiveReports.Document.Section;
using GrapeCity.ActiveReports.SectionReportModel;
using ValdaLor.ActiveReport;
using ValdaLor.Helper;
using Xunit;

namespace Client.Tests.Reports
{
    /// <summary>
    /// The section report that 005 builds from a report definition: sections, columns, group sums
    /// and page size (the part's own layout; the engine is a stand-in).
    /// </summary>
    public class DynamicReportTests
    {
        private static T Section<T>(BaseActiveReport report, string name) where T : Section
        {
            // Single throws if no section or more than one has the name, so each lookup also
            // checks that the section names are unique.
            return (T)report.Sections.Single(item => item.Name == name);
        }

        private static TextBox Box(Section section, string text)
        {
            // Header boxes are found by their caption text and detail or summary boxes by name
            // ("txt" plus the field), so one helper matches either.
            return section.Controls.OfType<TextBox>().Single(item => item.Text == text || item.Name == text);
        }

        [Fact]
        public void DefinitionBecomesSectionsColumnsAndGroupSums()
        {
            DynamicReport definition = new DynamicReport(new ReportSource() { ReportName = "Energy" });
            // Cells given out of order are laid out by column index.
            definition.CreateRow().Column("Value", "Value", 1, 100, TextAlignment.Right).Column("Device", "Device", 0, 200);
            // The group shows the caption "Total", breaks on the field "Area" and sums "Value" in
            // its footer.
            definition.GroupBy("Total", "Area").Sum("Value");

            BaseActiveReport report = definition.CreateReport();

            // With one group, the header and footer take the group field as a suffix, and they sit
            // between the report header, detail and report footer.
            Assert.Equal(new[] { "Report_Header", "Report_Group_Header_Area", "Report_Detail", "Report_Group_Footer_Area", "Report_Footer" },
                report.Sections.Select(item => item.Name));
            // A4 landscape: 11.69in less 0.6in.
            Assert.Equal(11.09, report.PrintWidth, 3);
            Assert.Equal(PageOrientation.Landscape, report.PageSettings.Orientation);

            GroupHeader header = Section<GroupHeader>(report, "Report_Group_Header_Area");
            Assert.Equal("Area", header.DataField);
            // Device has index 0 and starts at the left. Its 200 px make 2.067 in, less the 0.05
            // in gap: 2.017.
            Assert.Equal(0.0, Box(header, "Device").Location.X, 3);
            Assert.Equal(2.017, Box(header, "Device").Width, 3);
            // Value, at index 1, starts where Device's 200 px column ends, at 2.067 in, however
            // the cells were listed.
            Assert.Equal(2.067, Box(header, "Value").Location.X, 3);
            Assert.Equal(0.22, header.Height, 3);

            // The detail box for a field is named "txt" plus the field and binds to that field,
            // copying the column's alignment and position.
            TextBox detail = Box(Section<Detail>(report, "Report_Detail"), "txtValue");
            Assert.Equal("Value", detail.DataField);
            Assert.Equal(TextAlignment.Right, detail.Alignment);
            Assert.Equal(2.067, detail.Location.X, 3);

            GroupFooter footer = Section<GroupFooter>(report, "Report_Group_Footer_Area");
            // The sum box is named "txtSum" + group field + "Of" + summed field. SummaryGroup ties
            // it to the group header so it resets per Area.
            TextBox sum = Box(footer, "txtSumAreaOfValue");
            Assert.Equal(SummaryFunc.Sum, sum.SummaryFunc);
            Assert.Equal("Report_Group_Header_Area", sum.SummaryGroup);
            Assert.Equal(0.01, sum.Location.Y, 3);
            // The group's caption ends where its leftmost sum begins.
            Assert.Equal(1.067, Box(footer, "txtTotalArea").Location.X, 3);
            Assert.Equal(0.24, footer.Height, 3);
            // NewPage.After starts a new page after each group's footer.
            Assert.Equal(NewPage.After, footer.NewPage);

            ReportInfo pageNumber = Section<PageFooter>(report, "Report_Footer").Controls.OfType<ReportInfo>().Single();
            // The page-number box is placed 2.738 in from the right edge of the 11.09 in print
            // width, and its style comes from a stylesheet rule named as its ClassName.
            Assert.Equal(11.09 - 2.738, pageNumber.Location.X, 3);
            Assert.Contains(report.StyleSheet, rule => rule.Name == pageNumber.ClassName);
        }

        [Fact]
        public void ReportWithoutGroupsStillRepeatsItsColumnTitles()
        {
            // No GroupBy is called, so only the column titles decide the header.
            DynamicReport definition = new DynamicReport(new ReportSource());
            definition.CreateRow().Column("Device", "Device", 0, 200);

            BaseActiveReport report = definition.CreateReport();

            GroupHeader header = report.Sections.OfType<GroupHeader>().Single();
            // Without groups, a header is still created to hold the titles and is set to repeat on
            // each page. Its footer has no field suffix.
            Assert.Equal(RepeatStyle.OnPage, header.RepeatStyle);
            Assert.NotNull(Box(header, "Device"));
            Assert.Equal("Report_Group_Footer", report.Sections.OfType<GroupFooter>().Single().Name);
        }

        [Fact]
        public void SpansTakeTheWidthOfTheColumnsBelowAndTheHeightOfAllRows()
        {
            DynamicReport definition = new DynamicReport(new ReportSource());
            // Row one has an empty 150 px cell and "Energy" at index 1 spanning two columns. Row
            // two has "Name" at index 0 spanning two rows, then Day (100 px) and Night (120 px).
            definition.CreateRow().Column("", "", 0, 150).Column("Energy", "", 1, 50, TextAlignment.Center, 2);
            definition.CreateRow().Column("Name", "Name", 0, 150, TextAlignment.Left, 1, 2).Column("Day", "Day", 1, 100).Column("Night", "Night", 2, 120);

            BaseActiveReport report = definition.CreateReport();

            GroupHeader header = report.Sections.OfType<GroupHeader>().Single();
            TextBox energy = Box(header, "Energy");
            // Columns 1 and 2 of the other row: 100 + 120 px.
            Assert.Equal(2.273 - 0.05, energy.Width, 3);
            // Energy starts after the 150 px column at index 0: 150 px gives 1.55 in.
            Assert.Equal(1.55, energy.Location.X, 3);
            Assert.Equal(0.0, Box(header, "Name").Location.Y, 3);
            // Name spans both rows: 2 × 0.22 = 0.44 in high, from Y 0. Day, at row two, starts at
            // 0.22.
            Assert.Equal(0.44, Box(header, "Name").Height, 3);
            Assert.Equal(0.22, Box(header, "Day").Location.Y, 3);
            Assert.Equal(0.44, header.Height, 3);

            Section detail = report.Sections.OfType<Detail>().Single();
            // The detail section repeats the two-row layout, so its boxes take the same X and Y as
            // their titles.
            Assert.Equal(0.0, Box(detail, "txtName").Location.Y, 3);
            Assert.Equal(0.22, Box(detail, "txtDay").Location.Y, 3);
            Assert.Equal(1.55, Box(detail, "txtDay").Location.X, 3);
        }

        [Fact]
        public void SpanOverMissingColumnsKeepsItsOwnLength()
        {
            DynamicReport definition = new DynamicReport(new ReportSource());
            // Energy spans two columns, but the row below has only index 0, so the span finds
            // nothing past it.
            definition.CreateRow().Column("Energy", "", 0, 120, TextAlignment.Center, 2);
            definition.CreateRow().Column("Day", "Day", 0, 100);

            BaseActiveReport report = definition.CreateReport();

            // The span keeps its own 120 px (1.24 in) less the 0.05 in gap.
            Assert.Equal(1.24 - 0.05, Box(report.Sections.OfType<GroupHeader>().Single(), "Energy").Width, 3);
        }

        [Fact]
        public void AColumnKeepsTheFirstSummaryAndUnknownFieldsAreSkipped()
        {
            DynamicReport definition = new DynamicReport(new ReportSource());
            definition.CreateRow().Column("Max", "Max", 2, 100).Column("Value", "Value", 1, 100);
            definition.CreateRow().Column("Count", "Count", 0, 100);
            // The two rows hold Count at index 0, Value at index 1 and Max at index 2.
            DynamicGroup group = definition.GroupBy("Total", "Area");
            group.Max("Value", "Max", "Missing");
            group.Sum("Value");
            group.Min("Count", "Count");

            // FixedToColumns matches the group's summaries against the definition's columns.
            group.FixedToColumns(definition);

            // The entries follow column index (Count 0, Value 1, Max 2) across both rows. Missing
            // names no column and gets no entry.
            Assert.Equal(new[] { "Count", "Value", "Max" }, group.FuncColumns.Keys.Select(item => item.DataFiled));
            Assert.Equal(new[] { SummaryFunc.Min, SummaryFunc.Sum, SummaryFunc.Max }, group.FuncColumns.Values.ToArray());
            // The group takes the definition's two rows, so its summary area spans two rows.
            Assert.Equal(2, group.RowSpan);
        }

        [Fact]
        public void PaperSizeGivesThePrintWidth()
        {
            PagerSize a4 = new PagerSize(PaperKind.A4, PageOrientation.Default);
            // A4 portrait is 8.267 × 11.69 in. The print width takes off 0.6 in (7.667), which is
            // 742 px.
            Assert.Equal(8.267, a4.Width, 3);
            Assert.Equal(11.69, a4.Height, 3);
            Assert.Equal(7.667, a4.PrintWidth, 3);
            Assert.Equal(742.0, a4.PrintWidthPixel, 0);
            // Landscape swaps the sides, so B5's width becomes its long side.
            Assert.Equal(10.11, new PagerSize(PaperKind.B5, PageOrientation.Landscape).Width, 3);
            // Paper kinds without a size keep 0.
            Assert.Equal(0.0, new PagerSize(PaperKind.Letter, PageOrientation.Default).Width);
        }

        [Fact]
        public void QueryConditionsWrapInThePageHeaderOnce()
        {
            // The page is 3 in wide and the header starts 0.3 in high; each condition adds a key
            // box and a value box.
            BaseActiveReport report = new BaseActiveReport() { PrintWidth = 3f };
            PageHeader header = new PageHeader() { Height = 0.3f };
            report.Sections.Add(header);
            ReportSource source = new ReportSource();
            source.ReportConditions["区域"] = "A1";
            source.ReportConditions["设备"] = "Pump";
            source.ReportConditions["日期"] = "2020-01-01";

            // Assigning the same source twice must not add the boxes again: three conditions give
            // 6 controls, not 12.
            report.ReportSource = source;
            report.ReportSource = source;

            // Key 0.537in + value 0.796in: two pairs fit in 3in, the third starts a second row.
            Assert.Equal(6, header.Controls.Count);
            Assert.Equal(0.74, header.Height, 3);
            // Controls come in key/value pairs, so index 4 is the third pair's key, right-aligned
            // and wrapped to the start of the second row.
            TextBox third = (TextBox)header.Controls[4];
            Assert.Equal("日期:", third.Text);
            Assert.Equal(TextAlignment.Right, third.Alignment);
            Assert.Equal(0.0, third.Location.X, 3);
            Assert.Equal(0.57, third.Location.Y, 3);
        }
    }
}
