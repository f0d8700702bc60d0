/*
 * Print content kinds 0 to 2, each with a Description text. DataTable's text is "DataSheet", not
 * its member name.
 */
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Xps;
using System.ComponentModel;

namespace SolteVan.Printer
{
    public enum PrintTypeDefine
    {
        [Description("DataSheet")]
        DataTable = 0,
        [Description("Image")]
        Image = 1,
        [Description("Controls")]
        Control = 2
    }
}
