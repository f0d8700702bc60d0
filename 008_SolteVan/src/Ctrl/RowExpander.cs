/*
 * Declares a bare WPF control type with an empty static constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace SolteVan.Ctrl
{
    public class RowExpander : Control
    {
        static RowExpander()
        {
        }
    }
}
