// Stand-in for the documents of GrapeCity ActiveReports (namespaces GrapeCity.ActiveReports.Document
// and .Document.Section): the document of a section report and of a page report, page settings and
// the text/page enums. The engine lays out no pages, so a document holds no pages.
using System;
using System.Collections.Specialized;
using System.Drawing.Printing;
using GrapeCity.ActiveReports.Extensibility.Rendering;
using GrapeCity.ActiveReports.Extensibility.Rendering.IO;

namespace GrapeCity.ActiveReports.Document
{
    public delegate void LoadCompletedEventHandler(object sender, EventArgs e);

    /// <summary>
    /// 节报表生成的文档
    /// </summary>
    public class SectionDocument
    {
        public Printer Printer { get; } = new Printer();
    }

    public class Printer
    {
        /// <summary>
        /// 打印机名称；空串表示不绑定打印机
        /// </summary>
        public string PrinterName { get; set; }
    }

    /// <summary>
    /// 页报表的文档
    /// </summary>
    public class PageDocument
    {
        public PageDocument(PageReport report)
        {
            if (report == null)
            {
                throw new ArgumentNullException(nameof(report));
            }
        }

        public event LocateDataSourceEventHandler LocateDataSource;

        /// <summary>
        /// Renders the document with the extension into the provider's streams.
        /// </summary>
        public void Render(IRenderingExtension renderingExtension, StreamProvider streams, NameValueCollection settings)
        {
            renderingExtension.Render(this, streams, settings);
        }
    }
}

namespace GrapeCity.ActiveReports.Document.Section
{
    public enum TextAlignment
    {
        Left,
        Center,
        Right
    }

    public enum VerticalTextAlignment
    {
        Top,
        Middle
    }

    public enum PageOrientation
    {
        Default,
        Landscape
    }

    /// <summary>
    /// 页边距（英寸）
    /// </summary>
    public class Margins
    {
        public Margins(float left, float right, float top, float bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public float Left { get; }

        public float Right { get; }

        public float Top { get; }

        public float Bottom { get; }
    }

    public class PageSettings
    {
        public Margins Margins { get; set; }

        public PaperKind PaperKind { get; set; }

        public PageOrientation Orientation { get; set; }

        /// <summary>
        /// 纸张高度（英寸）
        /// </summary>
        public float PaperHeight { get; set; }

        /// <summary>
        /// 纸张宽度（英寸）
        /// </summary>
        public float PaperWidth { get; set; }
    }
}
