/*
 * Turns a tree item's integer level into an indent of 18 units per level.
 */
using System;
using System.Windows.Data;

namespace SolteVan.Converter
{
    public class TreeViewItemLevelToIndentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed int for the cast. Level 2 gives 36.0 and level 0 gives
            // 0.0.
            return (int)value * 18d;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
