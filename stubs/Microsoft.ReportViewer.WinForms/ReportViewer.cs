// Stand-in for the Windows Forms control of Microsoft ReportViewer (namespace
// Microsoft.Reporting.WinForms): a blank area with no report processor behind it. It keeps the
// local report's data sources and parameters, the display mode, zoom and current page it is given;
// a render it is asked for (SetDisplayMode) produces no pages and is reported complete at once.
using System;
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
    public class ReportViewer : UserControl
    {
        private readonly System.Drawing.Printing.PageSettings pageSettings = new System.Drawing.Printing.PageSettings();

        public event ReportErrorEventHandler ReportError;

        public event RenderingCompleteEventHandler RenderingComplete;

        public event PageNavigationEventHandler PageNavigation;

        public event EventHandler StatusChanged;

        public LocalReport LocalReport { get; } = new LocalReport();

        public bool ShowProgress { get; set; } = true;

        public bool ShowContextMenu { get; set; } = true;

        public bool ShowToolBar { get; set; } = true;

        public DisplayMode DisplayMode { get; private set; }

        public ZoomMode ZoomMode { get; set; }

        public int ZoomPercent { get; set; } = 100;

        /// <summary>
        /// 当前页（从 1 开始；没有页时为 0）
        /// </summary>
        public int CurrentPage { get; set; }

        /// <summary>
        /// Sets the display mode and renders the report in it.
        /// </summary>
        public void SetDisplayMode(DisplayMode mode)
        {
            DisplayMode = mode;
            RenderingComplete?.Invoke(this, new RenderingCompleteEventArgs());
        }

        /// <summary>
        /// The stand-in renders no pages.
        /// </summary>
        public int GetTotalPages()
        {
            return 0;
        }

        /// <summary>
        /// Searches the rendered pages from startPage; returns the page of the match, 0 when none
        /// (there are no rendered pages).
        /// </summary>
        public int Find(string text, int startPage)
        {
            return 0;
        }

        public int FindNext()
        {
            return 0;
        }

        /// <summary>
        /// Clears the view: no page is shown.
        /// </summary>
        public void Clear()
        {
            CurrentPage = 0;
        }

        /// <summary>
        /// Shows the print dialog; there are no rendered pages to send to the printer.
        /// </summary>
        public DialogResult PrintDialog()
        {
            using (PrintDialog dialog = new PrintDialog())
            {
                return dialog.ShowDialog(this);
            }
        }

        /// <summary>
        /// Shows the page setup dialog; the settings chosen are kept for the next call.
        /// </summary>
        public DialogResult PageSetupDialog()
        {
            using (PageSetupDialog dialog = new PageSetupDialog())
            {
                dialog.PageSettings = pageSettings;
                return dialog.ShowDialog(this);
            }
        }
    }
}
