// Stand-in for the property row of the Xceed WPF Toolkit's property grid (namespace
// Xceed.Wpf.Toolkit.PropertyGrid): one property of the edited object, read and written through its
// descriptor.
using System.ComponentModel;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    public class PropertyItem
    {
        internal PropertyItem(object instance, PropertyDescriptor propertyDescriptor)
        {
            Instance = instance;
            PropertyDescriptor = propertyDescriptor;
        }

        /// <summary>
        /// 属性所属的对象
        /// </summary>
        public object Instance { get; }

        public PropertyDescriptor PropertyDescriptor { get; }

        public string PropertyName => PropertyDescriptor.Name;

        /// <summary>
        /// 属性值，写入即写到对象上
        /// </summary>
        public object Value
        {
            get { return PropertyDescriptor.GetValue(Instance); }
            set { PropertyDescriptor.SetValue(Instance, value); }
        }
    }
}
