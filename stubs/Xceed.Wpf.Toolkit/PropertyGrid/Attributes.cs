// Stand-in for the item sources of the Xceed WPF Toolkit's property grid (namespace
// Xceed.Wpf.Toolkit.PropertyGrid.Attributes): a list of values with display names.
using System.Collections.Generic;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes
{
    public interface IItemsSource
    {
        ItemCollection GetValues();
    }

    public class Item
    {
        public string DisplayName { get; set; }

        public object Value { get; set; }
    }

    public class ItemCollection : List<Item>
    {
        public void Add(object value, string displayName)
        {
            Add(new Item { Value = value, DisplayName = displayName });
        }
    }
}
