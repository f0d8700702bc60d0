/*
 * Declares two enumerations: export formats numbered 1 to 3, and navigation commands with Text at
 * 0, then First through End.
 */
using Microsoft.Reporting.WinForms;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace ValdaLor.MSReport
{
    public enum ExportFile
    {
        EXCEL = 1,
        WORD = 2,
        PDF = 3

    }

    public enum NavigationPage
    {
        Text = 0,
        First = 1,
        Previous = 2,
        Next = 3,
        End = 4
    }
}
