// Stand-in for the exports and rendering extensions of GrapeCity ActiveReports (namespaces
// GrapeCity.ActiveReports.Export..., .Extensibility.Rendering..., .Rendering.IO). The engine renders
// no pages, so every export and rendering extension writes its output file empty.
using System.Collections.Specialized;
using System.IO;
using System.Text;
using GrapeCity.ActiveReports.Document;
using GrapeCity.ActiveReports.Extensibility.Rendering;
using GrapeCity.ActiveReports.Extensibility.Rendering.IO;

namespace GrapeCity.ActiveReports.Extensibility.Rendering
{
    public interface ISettings
    {
        NameValueCollection GetSettings();
    }

    public interface IRenderingExtension
    {
        void Render(PageDocument document, StreamProvider streams, NameValueCollection settings);
    }
}

namespace GrapeCity.ActiveReports.Extensibility.Rendering.IO
{
    /// <summary>
    /// 渲染输出流的提供者
    /// </summary>
    public abstract class StreamProvider
    {
        internal abstract Stream CreatePrimaryStream(string extension);
    }
}

namespace GrapeCity.ActiveReports.Rendering.IO
{
    /// <summary>
    /// 输出到目录中的文件：主输出为 目录\名称 + 扩展名
    /// </summary>
    public class FileStreamProvider : StreamProvider
    {
        private readonly DirectoryInfo destination;
        private readonly string primaryStreamName;

        public FileStreamProvider(DirectoryInfo destination, string primaryStreamName)
        {
            this.destination = destination;
            this.primaryStreamName = primaryStreamName;
        }

        internal override Stream CreatePrimaryStream(string extension)
        {
            return File.Create(Path.Combine(destination.FullName, primaryStreamName + extension));
        }
    }
}

namespace GrapeCity.ActiveReports.Export
{
    /// <summary>
    /// 节报表文档的导出
    /// </summary>
    public interface IDocumentExportEx
    {
        void Export(SectionDocument document, string filePath);
    }

    /// <summary>
    /// Writes the export of a document without pages: an empty file.
    /// </summary>
    public abstract class EmptyDocumentExport : IDocumentExportEx
    {
        public void Export(SectionDocument document, string filePath)
        {
            // Creates or empties the file and closes it at once, so every section export leaves a
            // zero-length file, unlike ActiveReports, whose exports write the document's pages.
            File.Create(filePath).Dispose();
        }
    }

    /// <summary>
    /// Settings of the stand-in's rendering extensions, which take none.
    /// </summary>
    public abstract class EmptySettings : ISettings
    {
        public NameValueCollection GetSettings()
        {
            // Always a new empty collection in this stub, unlike the ActiveReports settings
            // classes, which return the values set on them.
            return new NameValueCollection();
        }
    }

    /// <summary>
    /// Renders a document without pages: the primary stream, under the extension's file
    /// extension, stays empty.
    /// </summary>
    public abstract class EmptyRenderingExtension : IRenderingExtension
    {
        private readonly string extension;

        protected EmptyRenderingExtension(string extension)
        {
            this.extension = extension;
        }

        public void Render(PageDocument document, StreamProvider streams, NameValueCollection settings)
        {
            // The document and settings are ignored: the primary stream is created and closed with
            // nothing written, where ActiveReports renders the pages into it.
            streams.CreatePrimaryStream(extension).Dispose();
        }
    }
}

namespace GrapeCity.ActiveReports.Export.Excel.Section
{
    public enum FileFormat
    {
        Xls97Plus,
        Xlsx
    }

    public class XlsExport : Export.EmptyDocumentExport
    {
        /// <summary>
        /// Ignored by this stub, which writes the same empty file for either format.
        /// </summary>
        public FileFormat FileFormat { get; set; }
    }
}

namespace GrapeCity.ActiveReports.Export.Html.Section
{
    public class HtmlExport : Export.EmptyDocumentExport
    {
    }
}

namespace GrapeCity.ActiveReports.Export.Pdf.Section
{
    public class PdfExport : Export.EmptyDocumentExport
    {
    }
}

namespace GrapeCity.ActiveReports.Export.Xml.Section
{
    public class TextExport : Export.EmptyDocumentExport
    {
        public Encoding Encoding { get; set; }
    }
}

namespace GrapeCity.ActiveReports.Export.Word.Section
{
    public class RtfExport : Export.EmptyDocumentExport
    {
    }
}

namespace GrapeCity.ActiveReports.Export.Excel.Page
{
    public class ExcelRenderingExtensionSettings : Export.EmptySettings
    {
    }

    public class ExcelRenderingExtension : Export.EmptyRenderingExtension
    {
        public ExcelRenderingExtension() : base(".xlsx")
        {
        }
    }
}

namespace GrapeCity.ActiveReports.Export.Html.Page
{
    public class Settings : Export.EmptySettings
    {
    }

    public class HtmlRenderingExtension : Export.EmptyRenderingExtension
    {
        public HtmlRenderingExtension() : base(".html")
        {
        }
    }
}

namespace GrapeCity.ActiveReports.Export.Pdf.Page
{
    public class Settings : Export.EmptySettings
    {
    }

    public class PdfRenderingExtension : Export.EmptyRenderingExtension
    {
        public PdfRenderingExtension() : base(".pdf")
        {
        }
    }
}

namespace GrapeCity.ActiveReports.Export.Xml.Page
{
    public class Settings : Export.EmptySettings
    {
    }

    public class XmlRenderingExtension : Export.EmptyRenderingExtension
    {
        public XmlRenderingExtension() : base(".xml")
        {
        }
    }
}

namespace GrapeCity.ActiveReports.Export.Rdf
{
    public class Settings : EmptySettings
    {
    }

    public class RdfRenderingExtension : EmptyRenderingExtension
    {
        public RdfRenderingExtension() : base(".rdf")
        {
        }
    }
}

namespace GrapeCity.ActiveReports.Export.Word.Page
{
    public class Settings : Export.EmptySettings
    {
    }

    public class WordRenderingExtension : Export.EmptyRenderingExtension
    {
        public WordRenderingExtension() : base(".doc")
        {
        }
    }
}
