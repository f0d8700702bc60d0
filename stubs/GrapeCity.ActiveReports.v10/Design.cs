// Stand-in for the report designer types of GrapeCity ActiveReports (namespace
// GrapeCity.ActiveReports.Design): the kinds of report.
namespace GrapeCity.ActiveReports.Design
{
    public enum DesignerReportType
    {
        Section,
        Page,
        Rdl
    }
}
