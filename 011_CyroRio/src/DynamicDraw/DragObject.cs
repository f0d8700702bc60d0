/*
 * Data carried from the control library to the canvas: XAML text for the new control, the template
 * id, and an optional size centred on the drop point.
 */
using System.Windows;

namespace DynamicDraw
{
    /// <summary>
    /// 从控件库拖到设计器的数据：控件的XAML、模板Id和放下时的大小
    /// </summary>
    public class DragObject
    {
        public string Xaml { get; set; }

        public string TemplateId { get; set; }

        public Size? DesiredSize { get; set; }
    }
}
