// Stand-in for the section report model of GrapeCity ActiveReports (namespace
// GrapeCity.ActiveReports.SectionReportModel): sections and the controls placed in them, as plain
// objects that hold what the code sets (sizes and positions in inches).
using System.Collections.ObjectModel;
using System.Drawing;
using GrapeCity.ActiveReports.Document.Section;

namespace GrapeCity.ActiveReports.SectionReportModel
{
    /// <summary>
    /// Only five section types exist here. ActiveReports also has ReportHeader and ReportFooter,
    /// which this stub can neither create nor load.
    /// </summary>
    public enum SectionType
    {
        PageHeader,
        GroupHeader,
        Detail,
        GroupFooter,
        PageFooter
    }

    public enum GroupKeepTogether
    {
        None,
        FirstDetail
    }

    public enum RepeatStyle
    {
        None,
        OnPage
    }

    public enum NewPage
    {
        None,
        After
    }

    /// <summary>
    /// ActiveReports offers further summary functions, such as Count and the distinct variants;
    /// only these four exist here.
    /// </summary>
    public enum SummaryFunc
    {
        Sum,
        Avg,
        Min,
        Max
    }

    /// <summary>
    /// ActiveReports also has a running summary over the whole report (All); here only None and
    /// Group exist.
    /// </summary>
    public enum SummaryRunning
    {
        None,
        Group
    }

    public abstract class Section
    {
        public string Name { get; set; }

        /// <summary>
        /// 段高度（英寸）
        /// </summary>
        public float Height { get; set; }

        public Collection<ARControl> Controls { get; } = new Collection<ARControl>();

        public abstract SectionType Type { get; }
    }

    public class PageHeader : Section
    {
        public override SectionType Type => SectionType.PageHeader;
    }

    public class Detail : Section
    {
        public override SectionType Type => SectionType.Detail;
    }

    public class PageFooter : Section
    {
        public override SectionType Type => SectionType.PageFooter;
    }

    public class GroupHeader : Section
    {
        public override SectionType Type => SectionType.GroupHeader;

        /// <summary>
        /// 分组字段
        /// </summary>
        public string DataField { get; set; }

        public GroupKeepTogether GroupKeepTogether { get; set; }

        public RepeatStyle RepeatStyle { get; set; }

        public bool CanGrow { get; set; }
    }

    public class GroupFooter : Section
    {
        public override SectionType Type => SectionType.GroupFooter;

        public bool KeepTogether { get; set; }

        public NewPage NewPage { get; set; }
    }

    /// <summary>
    /// 报表控件：位置和大小（英寸）
    /// </summary>
    public abstract class ARControl
    {
        public string Name { get; set; }

        public PointF Location { get; set; }

        public SizeF Size { get; set; }

        public float Width
        {
            get { return Size.Width; }
            set { Size = new SizeF(value, Size.Height); }
        }

        public float Height
        {
            get { return Size.Height; }
            set { Size = new SizeF(Size.Width, value); }
        }
    }

    public class TextBox : ARControl
    {
        public string Text { get; set; }

        /// <summary>
        /// 绑定的字段名
        /// </summary>
        public string DataField { get; set; }

        public TextAlignment Alignment { get; set; }

        public VerticalTextAlignment VerticalAlignment { get; set; }

        public Font Font { get; set; }

        public PaddingEx Padding { get; set; }

        public SummaryFunc SummaryFunc { get; set; }

        /// <summary>
        /// 汇总所属分组头的名称
        /// </summary>
        public string SummaryGroup { get; set; }

        public SummaryRunning SummaryRunning { get; set; }
    }

    public class Line : ARControl
    {
        public float LineWeight { get; set; }

        public Color LineColor { get; set; }
    }

    /// <summary>
    /// 报表信息（页码等），FormatString 中的 {PageNumber}、{PageCount} 由引擎填写
    /// </summary>
    public class ReportInfo : ARControl
    {
        public string ClassName { get; set; }

        public string FormatString { get; set; }

        public string Style { get; set; }

        public TextAlignment Alignment { get; set; }
    }
}
