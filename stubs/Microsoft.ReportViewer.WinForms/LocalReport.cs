// Stand-in for the local report of Microsoft ReportViewer (namespace Microsoft.Reporting.WinForms):
// the data sources and parameters that the report is processed with.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Reporting.WinForms
{
    public class LocalReport
    {
        private readonly List<ReportParameter> parameters = new List<ReportParameter>();

        public Collection<ReportDataSource> DataSources { get; } = new Collection<ReportDataSource>();

        /// <summary>
        /// Sets the given parameters, replacing one of the same name.
        /// </summary>
        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            // Names are not checked against a report definition here, unlike ReportViewer, which
            // rejects a parameter the report does not define. The kept values cannot be read back,
            // since there is no GetParameters.
            foreach (ReportParameter parameter in parameters)
            {
                this.parameters.RemoveAll(item => item.Name == parameter.Name);
                this.parameters.Add(parameter);
            }
        }
    }

    public class ReportDataSource
    {
        public ReportDataSource(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public object Value { get; }
    }

    public class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public string Value { get; }
    }

    public enum DisplayMode
    {
        Normal,
        PrintLayout
    }

    public enum ZoomMode
    {
        FullPage,
        PageWidth,
        Percent
    }

    public delegate void ReportErrorEventHandler(object sender, ReportErrorEventArgs e);

    public class ReportErrorEventArgs : System.EventArgs
    {
        public ReportErrorEventArgs(System.Exception exception)
        {
            Exception = exception;
        }

        public System.Exception Exception { get; }
    }

    public delegate void RenderingCompleteEventHandler(object sender, RenderingCompleteEventArgs e);

    public class RenderingCompleteEventArgs : System.EventArgs
    {
    }

    public delegate void PageNavigationEventHandler(object sender, PageNavigationEventArgs e);

    public class PageNavigationEventArgs : System.EventArgs
    {
        public PageNavigationEventArgs(int newPage)
        {
            NewPage = newPage;
        }

        public int NewPage { get; }
    }
}
