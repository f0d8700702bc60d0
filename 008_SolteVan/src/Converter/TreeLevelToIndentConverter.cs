/*
 * Gives a TreeViewItem a left margin of 18 pixels for each TreeViewItem found above it in the
 * visual tree, up to its TreeView.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace SolteVan.Converter
{
    /// <summary>
    /// 统一所有层级下的树状列表向右缩进18个像素
    /// </summary>
    public class TreeLevelToIndentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double dbBase = 18;
            double dbStart = 0;
            TreeViewItem treeItem = value as TreeViewItem;

            DependencyObject dObj = treeItem;
            // The climb starts from the item itself, so only ancestors count. A top-level item
            // meets no TreeViewItem before the TreeView and gets 0. An item two levels below the
            // root passes two TreeViewItem ancestors and gets a left margin of 36.
            while (dObj.GetType() != typeof(TreeView))
            {
                dObj = VisualTreeHelper.GetParent(dObj);
                if (dObj.GetType() == typeof(TreeViewItem))
                {
                    dbStart += dbBase;
                }
            }
            return new Thickness(dbStart, 0, 0, 0);
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
