/*
 * Lets the user pick an export format for an already generated report document, suggests a file
 * name, asks where to save, and writes the file. The radio-button handler resolves the chosen
 * format into an ExportFileInfo kept in selectExportFile, which the export click reads later. The
 * document type fixed in the constructor picks the path: section documents use a section exporter
 * built per format, and page documents are rendered with the extension and settings that
 * ExportFileInfo creates when its FileTag is set. A background loop turns the loading indicator
 * while the export runs on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GrapeCity.ActiveReports.Export;
using ValdaLor.Helper;
using GrapeCity.ActiveReports;
using System.IO;
using System.Windows.Forms;
using SolteVan.Ctrl;
using SolteVan.Windows;
using System.Xml;
using System.Threading.Tasks;
using System.Threading;
using GrapeCity.ActiveReports.Design;
using GrapeCity.ActiveReports.Document;
using GrapeCity.ActiveReports.Extensibility.Rendering.IO;
using GrapeCity.ActiveReports.Rendering.IO;
using System.Text;


namespace ValdaLor.ActiveReport
{

    /// <summary>
    /// 报表导出窗体
    /// </summary>
    public partial class ExportWindow : IsFitWindow
    {
        /// <summary>
        /// Rotation of the loading indicator, default 0; the waiting loop adds 5 per tick and never
        /// resets it, so the value only grows.
        /// </summary>
        public static readonly DependencyProperty RotateAngleProperty = DependencyProperty.Register("RotateAngle", typeof(int), typeof(ExportWindow), new PropertyMetadata(0));

        private ReportSource reportSource;
        /// <summary>
        /// Format chosen by the radio buttons; first set when the Loaded handler checks Excel, then
        /// read by both export paths for filter, extension and exporter.
        /// </summary>
        private ExportFileInfo selectExportFile;
        private object currentDocument;
        private SaveFileDialog saveFileDialog;
        /// <summary>
        /// Stays Rdl unless the document is a SectionDocument or PageDocument; Page and Rdl share
        /// the page rendering path.
        /// </summary>
        private DesignerReportType reportType = DesignerReportType.Rdl;
        public int RotateAngle
        {
            get
            {
                return (int)GetValue(RotateAngleProperty);
            }

            set
            {
                SetValue(RotateAngleProperty, value);
            }
        }

        /// <summary>
        /// Formats keyed by upper-case tag. Setting FileTag in each initializer runs
        /// SetSettingInfo, so each entry's page rendering extension and settings are ready.
        /// </summary>
        private static List<ExportFileInfo> lstExportFile = new List<ExportFileInfo>()
        {
            new ExportFileInfo(){FileTag="EXCEL",Extension=".xlsx",Filter="*.xlsx|.xlsx"},
            new ExportFileInfo(){FileTag="HTML",Extension=".html",Filter="*.html|.html"},
            new ExportFileInfo(){FileTag="PDF",Extension=".pdf",Filter="*.pdf|.pdf"},
            new ExportFileInfo(){FileTag="TXT",Extension=".txt",Filter="*.txt|.txt"},
            new ExportFileInfo(){FileTag="WORD",Extension=".doc",Filter="*.doc|.doc"},
            new ExportFileInfo(){FileTag="RTF",Extension=".rtf",Filter="*.rtf|.rtf"},
            new ExportFileInfo(){FileTag="RDF",Extension=".rdf",Filter="*.rdf|.rdf"}
        };
        /// <summary>
        /// Checking Excel on load raises the Checked handler, which first fills selectExportFile
        /// and the suggested file name.
        /// </summary>
        private ExportWindow()
        {
            InitializeComponent();
            this.Loaded += (sender, e) =>
            {
                this.rbExcel.IsChecked = true;
            };
        }

        /// <summary>
        /// Chains to the private constructor so the XAML controls exist before buttons are hidden:
        /// RDF is hidden for section documents and TXT for page documents.
        /// </summary>
        public ExportWindow(ReportSource reportSource, object document):this()
        {
            this.reportSource = reportSource;
            this.currentDocument = document;
            if (this.currentDocument is SectionDocument)
            {
                this.reportType = DesignerReportType.Section;
                this.rbRDF.Visibility = Visibility.Collapsed;
            }
            else if (this.currentDocument is PageDocument)
            {
                this.reportType = DesignerReportType.Page;
                this.rbTXT.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Takes the button from OriginalSource, the radio button that raised the routed event; the
        /// tag is upper-cased to match the case-sensitive lookup in GetExportFile.
        /// </summary>
        private void WrapPanelRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            var rb = e.OriginalSource as System.Windows.Controls.RadioButton;
            if (rb != null && rb.Tag != null)
            {
                var tag = rb.Tag.ToString().ToUpper();
                this.SetFileName(tag);
            }
        }

        /// <summary>
        /// Suggests report name, a hyphen, the local time to the minute as 12 digits, then the
        /// extension, e.g. Sales-&lt;12 digits&gt;.xlsx for EXCEL. The caret goes to the end so
        /// typing appends.
        /// </summary>
        private void SetFileName(string fileTag)
        {
            this.selectExportFile = this.GetExportFile(fileTag);
            this.txtFileName.Text = string.Format("{0}-{1}{2}", this.reportSource.ReportName, DateTime.Now.ToString("yyyyMMddHHmm"), this.selectExportFile.Extension);
            this.txtFileName.Focus();
            this.txtFileName.SelectionStart = this.txtFileName.Text.Length;
        }

        /// <summary>
        /// Exact, case-sensitive match on FileTag; an unknown tag yields a new PDF entry instead of
        /// null, so callers can read Extension and Filter.
        /// </summary>
        private ExportFileInfo GetExportFile(string fileTag)
        {
            var file = lstExportFile.Find(item => item.FileTag.Equals(fileTag));
            if (file == null)
            {
                file = new ExportFileInfo() { FileTag = "PDF", Extension = ".pdf", Filter = "*.pdf|.pdf" };
            }

            return file;
        }

        /// <summary>
        /// If an export throws, the exception reaches btnExport_Click, so the success message and
        /// Close are skipped.
        /// </summary>
        private void OnExportFile()
        {
            switch (this.reportType)
            {
                case DesignerReportType.Section:
                    this.ExportSectionTypeReport();
                    break;
                case DesignerReportType.Page:
                case DesignerReportType.Rdl:
                    this.ExportPageTypeReport();
                    break;
            }
            MsgBox.Information("文件已经成功导出。");
            this.Close();
        }

        private bool isExporting = false;
        /// <summary>
        /// While the flag stays true, the task marshals a 5-degree turn onto the dispatcher about
        /// every 10 ms; CloseWaitingTask clearing the flag ends the loop.
        /// </summary>
        private void StartWaitingTask()
        {
            this.isExporting = true;
            this.spLoading.Visibility = Visibility.Visible;
            var loadingTask=new Task(()=>
                {
                    while (this.isExporting)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            this.RotateAngle += 5;
                        }));
                        Thread.Sleep(10);
                    }
                });
            loadingTask.Start();
        }

        private void CloseWaitingTask()
        {
            this.spLoading.Visibility = Visibility.Hidden;
            this.isExporting = false;
        }

        /// <summary>
        /// The exporter matches the format selected when the button was clicked. An existing file
        /// at the chosen path is deleted before writing.
        /// </summary>
        private void ExportSectionTypeReport()
        {
            var documentExport = this.GetDocumentExport();
            this.saveFileDialog = new SaveFileDialog();
            this.saveFileDialog.Filter = this.selectExportFile.Filter;
            this.saveFileDialog.FileName = this.txtFileName.Text.Trim();
            if (this.saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.StartWaitingTask();
                var fileName = this.saveFileDialog.FileName;
                
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
                documentExport.Export((SectionDocument) this.currentDocument, fileName);
                this.CloseWaitingTask();
            }   
        }


        /// <summary>
        /// Maps the tag to a section-report exporter. EXCEL is set to Xlsx to agree with the .xlsx
        /// extension, TXT writes UTF-8, and WORD and RTF both get an RtfExport. Tags with no case
        /// here return null.
        /// </summary>
        private IDocumentExportEx GetDocumentExport()
        {
            IDocumentExportEx documentExport=null;
            switch (this.selectExportFile.FileTag)
            {
                case "EXCEL":
                     documentExport = new GrapeCity.ActiveReports.Export.Excel.Section.XlsExport();
                    (documentExport as GrapeCity.ActiveReports.Export.Excel.Section.XlsExport).FileFormat = GrapeCity.ActiveReports.Export.Excel.Section.FileFormat.Xlsx;
                    break;
                case "HTML":
                    documentExport = new GrapeCity.ActiveReports.Export.Html.Section.HtmlExport();
                    break;
                case "PDF":
                    documentExport = new GrapeCity.ActiveReports.Export.Pdf.Section.PdfExport();
                    break;
                case "TXT":
                    documentExport = new GrapeCity.ActiveReports.Export.Xml.Section.TextExport();
                    (documentExport as GrapeCity.ActiveReports.Export.Xml.Section.TextExport).Encoding = Encoding.UTF8;
                    break;
                case "WORD":
                    documentExport = new GrapeCity.ActiveReports.Export.Word.Section.RtfExport();
                    break;
                case "RTF":
                    documentExport = new GrapeCity.ActiveReports.Export.Word.Section.RtfExport();
                    break;
            }

            return documentExport;
        }

        /// <summary>
        /// Copies the current document's layout into a new SectionReport by writing it as XML to a
        /// memory stream and reading it back, then runs the copy to produce its pages.
        /// </summary>
        private SectionReport CreateSectionReport()
        {
            SectionReport report=new SectionReport();
            MemoryStream stream = new MemoryStream();
            stream.Position = 0;
            using (XmlWriter writer = XmlWriter.Create(stream))
            {
                ((SectionReport)this.currentDocument).SaveLayout(writer);
            }
            // Rewinds after writing; otherwise the reader would start at the end of the stream and
            // find no XML.
            stream.Position = 0;
            using (XmlReader reader = XmlReader.Create(stream))
            {
                report.LoadLayout(reader);
            }
            report.Document.Printer.PrinterName = "";
            report.Run();
            return report;
        }

        /// <summary>
        /// Renders through a FileStreamProvider rooted at the chosen folder with the chosen name
        /// minus its extension, from which the rendering extension names its output. AddExtension
        /// is off so the dialog keeps the name as typed.
        /// </summary>
        private void ExportPageTypeReport()
        {
            this.saveFileDialog = new SaveFileDialog();
            this.saveFileDialog.AddExtension = false;
            this.saveFileDialog.Filter = this.selectExportFile.Filter;
            this.saveFileDialog.FileName = this.txtFileName.Text.Trim();
            if (this.saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.StartWaitingTask();
                string filePath = this.saveFileDialog.FileName;
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                FileInfo fileInfo=new FileInfo(filePath);
                DirectoryInfo directoryInfo=fileInfo.Directory;
                StreamProvider provider=new FileStreamProvider(directoryInfo,Path.GetFileNameWithoutExtension(filePath));
                ((PageDocument)this.currentDocument).Render(this.selectExportFile.RenderingExtension, provider, this.selectExportFile.Settings.GetSettings());
                this.CloseWaitingTask();
            }
        }

        /// <summary>
        /// Rejects a name that is empty or only whitespace, showing a prompt and returning focus to
        /// the box.
        /// </summary>
        private bool CheckFileName()
        {
            if (string.IsNullOrEmpty(this.txtFileName.Text.Trim()))
            {
                MsgBox.Information("请输入导出文件名。");
                this.txtFileName.Focus();
                return false;
            }
            return true;
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clears the flag that keeps the spinner loop alive before a new export begins.
                this.isExporting = false;
                if (this.CheckFileName())
                {
                    this.OnExportFile();
                }
            }
            catch (Exception exp)
            {
                MsgBox.Error("导出文件错误。\r\n错误信息：" + exp.Message);
            }
        }
    }

    /// <summary>
    /// Describes one export format. FileTag is the key: assigning it also rebuilds
    /// RenderingExtension and Settings for page reports.
    /// </summary>
    public class ExportFileInfo
    {
        private string fileTag;
        public string FileTag
        {
            get
            {
                return this.fileTag;
            }
            set
            {
                this.fileTag = value;
                this.SetSettingInfo();
            }
        }

        public string Extension { get; set; }

        public string Filter { get; set; }

        public GrapeCity.ActiveReports.Extensibility.Rendering.IRenderingExtension RenderingExtension { get; private set; }

        public GrapeCity.ActiveReports.Extensibility.Rendering.ISettings Settings { get; private set; }

        /// <summary>
        /// Tags with no case here, such as RTF, leave both properties unchanged, which is null on a
        /// new instance. TXT renders through the XML rendering extension.
        /// </summary>
        private void SetSettingInfo()
        {
            switch (this.FileTag)
            {
                case ExportFile.EXCEL:
                    this.Settings = new GrapeCity.ActiveReports.Export.Excel.Page.ExcelRenderingExtensionSettings();
                    this.RenderingExtension = new GrapeCity.ActiveReports.Export.Excel.Page.ExcelRenderingExtension();
                    break;
                case ExportFile.HTML:
                    this.Settings = new GrapeCity.ActiveReports.Export.Html.Page.Settings();
                    this.RenderingExtension = new GrapeCity.ActiveReports.Export.Html.Page.HtmlRenderingExtension();
                    break;
                case ExportFile.PDF:
                    this.Settings = new GrapeCity.ActiveReports.Export.Pdf.Page.Settings();
                    this.RenderingExtension = new GrapeCity.ActiveReports.Export.Pdf.Page.PdfRenderingExtension();
                    break;
                case ExportFile.TXT:
                    this.Settings = new GrapeCity.ActiveReports.Export.Xml.Page.Settings();
                    this.RenderingExtension = new GrapeCity.ActiveReports.Export.Xml.Page.XmlRenderingExtension();
                    break;
                case ExportFile.RDF:
                    this.Settings = new GrapeCity.ActiveReports.Export.Rdf.Settings();
                    this.RenderingExtension = new GrapeCity.ActiveReports.Export.Rdf.RdfRenderingExtension();
                    break;
                case ExportFile.WORD:
                    this.Settings = new GrapeCity.ActiveReports.Export.Word.Page.Settings();
                    this.RenderingExtension = new GrapeCity.ActiveReports.Export.Word.Page.WordRenderingExtension();
                    break;
            }
        }
    }

    public class ReportFileSuffix
    {
        // DataDynamics报表规格定义xml文件后缀
        public const string RDLX = ".rdlx";

        // DataDynamics分页报表实例文件后缀
        public const string RPX = ".rpx";

        // DataDynamics根据布局文件生成的Code文件后缀
        public const string RPT = ".rpt";
    }

    /// <summary>
    /// Tags compared with FileTag in SetSettingInfo; they equal the literals used in lstExportFile
    /// and GetDocumentExport.
    /// </summary>
    public class ExportFile
    {
        public const string EXCEL = "EXCEL";
        public const string WORD = "WORD";
        public const string RTF="RTF";
        public const string PDF = "PDF";
        public const string TXT = "TXT";
        public const string HTML = "HTML";
        public const string RDF = "RDF";
    }
}
