/*
 * Calendar display modes None, Month and Year, stored as a byte.
 */
using System.Windows;
using System.Windows.Controls;

namespace SolteVan.Ctrl
{
    public enum CalendarDisplayMode : byte
    {
        None = 0,
        Month = 1,
        Year = 2
    }
}
