// Stand-in for the editor interface of the Xceed WPF Toolkit's property grid (namespace
// Xceed.Wpf.Toolkit.PropertyGrid.Editors): a property's editor, named by its EditorAttribute.
using System.Windows;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Editors
{
    public interface ITypeEditor
    {
        /// <summary>
        /// 返回编辑该属性的控件
        /// </summary>
        FrameworkElement ResolveEditor(PropertyItem propertyItem);
    }
}
