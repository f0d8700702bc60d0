// Stand-in for the layout file (.rpx) reader and writer of GrapeCity ActiveReports: sections with
// their text boxes, lines and report infos, sizes in twips (1/1440 inch).
using System.Drawing;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;
using GrapeCity.ActiveReports.SectionReportModel;

namespace GrapeCity.ActiveReports
{
    internal static class LayoutFile
    {
        private const float TwipsPerInch = 1440f;

        /// <summary>
        /// Replaces the report's sections with those of the layout; section and control types the
        /// stand-in does not model are skipped.
        /// </summary>
        public static void Load(SectionReport report, XmlReader reader)
        {
            XElement root = XDocument.Load(reader).Root;
            report.PrintWidth = Inches(root, "PrintWidth");
            report.Sections.Clear();
            foreach (XElement element in root.Descendants("Section"))
            {
                SectionReportModel.Section section = CreateSection((string)element.Attribute("Type"));
                if (section == null)
                {
                    continue;
                }
                section.Name = (string)element.Attribute("Name");
                section.Height = Inches(element, "Height");
                if (section is GroupHeader groupHeader)
                {
                    groupHeader.DataField = (string)element.Attribute("DataField");
                }
                foreach (XElement item in element.Elements("Control"))
                {
                    ARControl control = CreateControl(item);
                    if (control != null)
                    {
                        // Only the name, position, size and the DataField, Text or FormatString
                        // read above are restored. ActiveReports also reads a control's style,
                        // font and alignment from the layout, but this stub ignores them.
                        control.Name = (string)item.Attribute("Name");
                        control.Location = new PointF(Inches(item, "Left"), Inches(item, "Top"));
                        control.Size = new SizeF(Inches(item, "Width"), Inches(item, "Height"));
                        section.Controls.Add(control);
                    }
                }
                report.Sections.Add(section);
            }
        }

        public static void Save(SectionReport report, XmlWriter writer)
        {
            XElement sections = new XElement("Sections");
            foreach (SectionReportModel.Section section in report.Sections)
            {
                XElement element = new XElement("Section",
                    new XAttribute("Type", section.Type.ToString()),
                    new XAttribute("Name", section.Name ?? string.Empty),
                    new XAttribute("Height", Twips(section.Height)));
                if (section is GroupHeader groupHeader && groupHeader.DataField != null)
                {
                    element.Add(new XAttribute("DataField", groupHeader.DataField));
                }
                foreach (ARControl control in section.Controls)
                {
                    element.Add(SaveControl(control));
                }
                sections.Add(element);
            }
            // The saved layout holds only the print width, the sections and these few control
            // attributes. ActiveReports also writes page settings, the style sheet and script. A
            // save and reload here therefore loses Font, Alignment, LineWeight and the like.
            new XDocument(new XElement("ActiveReportsLayout", new XAttribute("PrintWidth", Twips(report.PrintWidth)), sections)).Save(writer);
        }

        private static SectionReportModel.Section CreateSection(string type)
        {
            switch (type)
            {
                case nameof(SectionType.PageHeader):
                    return new PageHeader();
                case nameof(SectionType.GroupHeader):
                    return new GroupHeader();
                case nameof(SectionType.Detail):
                    return new Detail();
                case nameof(SectionType.GroupFooter):
                    return new GroupFooter();
                case nameof(SectionType.PageFooter):
                    return new PageFooter();
                default:
                    return null;
            }
        }

        private static ARControl CreateControl(XElement item)
        {
            switch ((string)item.Attribute("Type"))
            {
                case "AR.Field":
                    return new TextBox { DataField = (string)item.Attribute("DataField"), Text = (string)item.Attribute("Text") };
                case "AR.Line":
                    return new Line();
                case "AR.ReportInfo":
                    return new ReportInfo { FormatString = (string)item.Attribute("FormatString") };
                default:
                    return null;
            }
        }

        private static XElement SaveControl(ARControl control)
        {
            // Any control that is not a TextBox or ReportInfo is saved here as a line, whereas
            // ActiveReports writes each control under its own type.
            string type = control is TextBox ? "AR.Field" : control is ReportInfo ? "AR.ReportInfo" : "AR.Line";
            XElement item = new XElement("Control",
                new XAttribute("Type", type),
                new XAttribute("Name", control.Name ?? string.Empty),
                new XAttribute("Left", Twips(control.Location.X)),
                new XAttribute("Top", Twips(control.Location.Y)),
                new XAttribute("Width", Twips(control.Width)),
                new XAttribute("Height", Twips(control.Height)));
            if (control is TextBox textBox)
            {
                if (textBox.DataField != null)
                {
                    item.Add(new XAttribute("DataField", textBox.DataField));
                }
                if (textBox.Text != null)
                {
                    item.Add(new XAttribute("Text", textBox.Text));
                }
            }
            else if (control is ReportInfo reportInfo && reportInfo.FormatString != null)
            {
                item.Add(new XAttribute("FormatString", reportInfo.FormatString));
            }
            return item;
        }

        private static float Inches(XElement element, string name)
        {
            string value = (string)element.Attribute(name);
            return value == null ? 0f : float.Parse(value, CultureInfo.InvariantCulture) / TwipsPerInch;
        }

        private static string Twips(float inches)
        {
            return ((int)System.Math.Round(inches * TwipsPerInch)).ToString(CultureInfo.InvariantCulture);
        }
    }
}
