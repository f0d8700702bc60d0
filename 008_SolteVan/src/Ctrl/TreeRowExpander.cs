/*
 * Declares an empty Control subclass with an empty static constructor.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace SolteVan.Ctrl
{
    public class TreeRowExpander : Control
    {
        static TreeRowExpander()
        {
        }
    }
}
