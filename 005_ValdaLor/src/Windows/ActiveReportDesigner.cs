/*
 * WinForms window that shows the report designer maximised. On Load it opens the layout file of
 * ReportSource, and when closed with OK it saves the designer back to that same file. ReportSource
 * must be set before the form loads, because the file path is rebuilt from it on every use.
 */
using System.IO;
using System.Windows.Forms;
using GrapeCity.ActiveReports.Design;
using ValdaLor.Helper;

namespace ValdaLor.Windows
{
    /// <summary>
    /// 报表设计窗口：在设计器中打开报表布局文件，确定时保存
    /// </summary>
    public class ActiveReportDesigner : Form
    {
        private readonly Designer designer = new Designer() { Dock = DockStyle.Fill };

        /// <summary>
        /// 设计的报表（布局文件 Reports\ReportFileName）
        /// </summary>
        public ReportSource ReportSource { get; set; }

        private FileInfo ReportFile
        {
            get { return new FileInfo(ReportFunctions.GetReportFullName(ReportSource.ReportFileName)); }
        }

        public ActiveReportDesigner()
        {
            this.Text = "设计";
            this.WindowState = FormWindowState.Maximized;
            // Setting DialogResult on the buttons closes the form with that result, which the
            // FormClosing handler checks. AcceptButton and CancelButton map Enter and Esc to them.
            Button btnOK = new Button() { Text = "确定", DialogResult = DialogResult.OK };
            Button btnCancel = new Button() { Text = "取消", DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel() { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOK);
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
            // WinForms docks controls in reverse order of adding, so the button panel added last
            // takes the bottom strip and the designer fills the rest.
            this.Controls.Add(designer);
            this.Controls.Add(buttons);
            this.Load += (sender, e) => designer.LoadReport(ReportFile);
            this.FormClosing += ActiveReportDesigner_FormClosing;
        }

        private void ActiveReportDesigner_FormClosing(object sender, FormClosingEventArgs e)
        {
            // OK saves the layout back to its file; the report window then reloads it.
            if (this.DialogResult == DialogResult.OK)
            {
                designer.SaveReport(ReportFile);
            }
        }
    }
}
