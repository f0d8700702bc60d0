/*
 * Holds two one-way WPF value converters for tree-style rows: one turns a nesting level into a
 * left margin, and the other turns a flag into a visibility. Neither supports converting back.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;

namespace SolteVan.Ctrl
{
    internal class LevelToIndentConverter : IValueConverter
    {
        private const double IndentSize = 18.0;
        public object Convert(object obj, Type type, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // The bound value must be a boxed int; level 2 gives a left margin of 2 × 18 = 36.
            return new Thickness((int)obj * LevelToIndentConverter.IndentSize, 0, 0, 0);
        }

        public object ConvertBack(object o, Type type, object parameter,
            System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    internal class CanExpandConverter : IValueConverter
    {
        public object Convert(object o, Type type, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // The bound value must be a boxed bool.
            if ((bool)o)
            {
                return Visibility.Visible;
            }
            else
            {
                // Hidden keeps the element's layout space, unlike Collapsed, so the row's spacing
                // does not change.
                return Visibility.Hidden;
            }
        }

        public object ConvertBack(object o, Type type, object parameter,
            System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
