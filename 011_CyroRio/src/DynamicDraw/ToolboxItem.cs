/*
 * A toolbox entry that, after a press, starts a copy drag-and-drop carrying its content as XAML
 * once the mouse moves with the left button held. A press records the start point, and a move
 * either clears it or begins the drag.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace DynamicDraw
{
    [DesignTimeVisible(false)]
    public class ToolboxItem : ContentControl
    {
        static ToolboxItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolboxItem), new FrameworkPropertyMetadata(typeof(ToolboxItem)));
        }
        /// <summary>
        /// Set on any press and cleared when a move happens without the left button held; a value
        /// means a drag may start.
        /// </summary>
        private Point? dragStartPoint = null;

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            dragStartPoint = new Point?(e.GetPosition(this));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.LeftButton != MouseButtonState.Pressed)
                dragStartPoint = null;
            if (dragStartPoint.HasValue)
            {
                // The content is serialized to a XAML string so the drop target can rebuild its
                // own copy.
                string xaml = XamlWriter.Save(this.Content);
                DragObject dataObject = new DragObject();
                dataObject.Xaml = xaml;
                var panel = VisualTreeHelper.GetParent(this) as WrapPanel;
                if (panel != null)
                {
                    // Inside a WrapPanel, the size is 1.3 times the cell, so a 50x50 cell gives
                    // 65x65; otherwise DesiredSize is left unset.
                    double maxFactor = 1.3;
                    dataObject.DesiredSize = new Size(panel.ItemWidth * maxFactor, panel.ItemHeight * maxFactor);
                }
                DragDrop.DoDragDrop(this, dataObject, DragDropEffects.Copy);
                e.Handled = true;
            }
        }
    }
}
