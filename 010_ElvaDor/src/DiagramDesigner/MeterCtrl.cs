/*
 * Base UserControl for diagram elements. It adds only the ObjId dependency property, which is null
 * by default and inherited by the line and gauge elements.
 */
using System.Windows;
using System.Windows.Controls;

namespace DiagramDesigner
{
    /// <summary>
    /// 绑定监控对象的图元基类
    /// </summary>
    public class MeterCtrl : UserControl
    {
        public static readonly DependencyProperty ObjIdProperty =
            DependencyProperty.Register("ObjId", typeof(string), typeof(MeterCtrl), new PropertyMetadata(null));

        /// <summary>
        /// 监控对象Id
        /// </summary>
        public string ObjId
        {
            get { return (string)GetValue(ObjIdProperty); }
            set { SetValue(ObjIdProperty, value); }
        }
    }
}
