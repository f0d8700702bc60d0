/*
 * These tests call the static ReportFunctions helpers directly and create ExportFileInfo without a
 * report.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.ActiveReports.Export.Pdf.Page;
using ValdaLor.ActiveReport;
using ValdaLor.Helper;
using Xunit;

namespace Client.Tests.Reports
{
    /// <summary>
    /// Report helpers: text widths, the condition lines, report files and the export formats.
    /// </summary>
    public class ReportFunctionsTests
    {
        [Fact]
        public void TextWidthCountsUtf8BytesOfTheLongestText()
        {
            // 200 px converts to 2.067 in, the same figure the report layout tests use for a 200
            // px column.
            Assert.Equal(2.067f, ReportFunctions.PixelToInch(200));
            // The longest text is chosen by UTF-8 bytes: the first string is 6 bytes against 2 for
            // "ab", giving 0.537 in. An empty array gives 0.
            Assert.Equal(0.537f, ReportFunctions.GetTextWidth(new[] { "年龄", "ab" }));
            Assert.Equal(0f, ReportFunctions.GetTextWidth(new string[0]));
        }

        [Fact]
        public void ConditionLinesSkipEmptyValuesAndFillThePageWidth()
        {
            Dictionary<string, string> conditions = new Dictionary<string, string>()
            {
                { "日期", "2020" }, { "区域", "" }, { "设备", "Pump" }
            };

            // Each non-empty condition becomes three spaces, the key, ": " and the value. At 1.0
            // in the two pairs need two lines; at 2.0 in they share one.
            Assert.Equal(new[] { "   日期: 2020", "   设备: Pump" }, ReportFunctions.GetConditionText(conditions, 1.0f));
            Assert.Equal(new[] { "   日期: 2020   设备: Pump" }, ReportFunctions.GetConditionText(conditions, 2.0f));
        }

        [Fact]
        public void AConditionWithANullValueIsSkipped()
        {
            Dictionary<string, string> conditions = new Dictionary<string, string>() { { "日期", "2020" }, { "区域", null } };
            Assert.Equal(new[] { "   日期: 2020" }, ReportFunctions.GetConditionText(conditions, 2.0f));
        }

        [Fact]
        public void ReportFilesLieUnderReportsAndCodeReportsAreNotDesigned()
        {
            // A report file name is looked up under the "Reports" folder of the application's base
            // directory.
            Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports", "a.rpx"), ReportFunctions.GetReportFullName("a.rpx"));
            Assert.True(ReportFunctions.IsReportCanDesigner("a.rdlx"));
            // A report written as a .cs class is not opened in the designer, unlike an .rdlx file.
            Assert.False(ReportFunctions.IsReportCanDesigner("Energy.cs"));
        }

        [Fact]
        public void ExportFormatChoosesItsRenderer()
        {
            ExportFileInfo pdf = new ExportFileInfo() { FileTag = ExportFile.PDF };
            // The PDF format brings the PDF renderer and its Settings type.
            Assert.IsType<PdfRenderingExtension>(pdf.RenderingExtension);
            Assert.IsType<Settings>(pdf.Settings);
            // RTF is exported only from section documents, through RtfExport.
            Assert.Null(new ExportFileInfo() { FileTag = ExportFile.RTF }.RenderingExtension);
        }
    }
}
