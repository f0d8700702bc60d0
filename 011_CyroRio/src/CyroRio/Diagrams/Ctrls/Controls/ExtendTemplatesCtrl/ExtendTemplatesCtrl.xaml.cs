/*
 * Lets the user drag a control template out of the ListTemplates list. A selection change
 * publishes the selected template to CtrlDrawManager.Instance and records the mouse position in
 * _StartPt. A later mouse move with the left button held measures its distance from that point.
 * Past the system drag threshold, the move serializes a clone of the template's control to XAML
 * and starts a drag-drop carrying a DragObject.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DynamicDraw;
using DynamicDraw.ComponentsInterface;

namespace CyroRio.Diagrams.Ctrls.Controls.ExtendTemplatesCtrl {

	[System.ComponentModel.DesignTimeVisible(false)]
	public partial class ExtendTemplatesCtrl : UserControl
	{
		public ExtendTemplatesCtrl()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Window-relative start point for the drag threshold. It is reset to the origin when
		/// nothing selected is in effect.
		/// </summary>
		private Point _StartPt = new Point(0, 0);

		private void ListBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
		}

		/// <summary>
		/// Walks up the visual tree, returning current itself if it is already a T, or null once
		/// the root is passed without a match.
		/// </summary>
		private static T FindAnchestor<T>(DependencyObject current) where T : DependencyObject
		{
			do
			{
				if (current is T)
				{
					return (T)current;
				}
				current = VisualTreeHelper.GetParent(current);
			}
			while (current != null);
			return null;
		}

		private void ListBox_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			Point mousepos = e.GetPosition(null);
			Vector diff = this._StartPt - mousepos;
			// Example with a threshold of 4: a start of (100,100) and a mouse at (103,106) give a
			// diff of (-3,-6), and the |Y| of 6 starts the drag.
			if (e.LeftButton == MouseButtonState.Pressed && (Math.Abs(diff.X) > 
				SystemParameters.MinimumHorizontalDragDistance || Math.Abs(diff.Y) > 
				SystemParameters.MinimumVerticalDragDistance))
			{
				DynamicDraw.ComponentsInterface.CtrlTemplate template = 
					this.ListTemplates.SelectedItem as DynamicDraw.ComponentsInterface.CtrlTemplate;
				if (template != null)
				{
					DynamicDraw.ComponentsInterface.IDynamicCtrl ctrl = template.Ctrl;
					if (ctrl.CanDrag)
					{
						DynamicDraw.DragObject dragObj = new DynamicDraw.DragObject();
						dragObj.TemplateId = ctrl.Id;
						System.Windows.FrameworkElement ele = ctrl.CloneCtrl();
						if (ele != null)
						{
							dragObj.DesiredSize = new System.Nullable<Size>(template.DefaultSize);
							// Set before saving, so the false value is written into the XAML.
							ele.IsHitTestVisible = false;
							dragObj.Xaml = System.Windows.Markup.XamlWriter.Save(ele);
							DataObject dataObj = new DataObject(typeof(DynamicDraw.DragObject), dragObj);
							// DoDragDrop blocks until the drop ends, so the template is deselected
							// only afterwards.
							System.Windows.DragDrop.DoDragDrop(this.ListTemplates, dataObj, DragDropEffects.Move);
							template.Selected = false;
						}
					}
				}
				// Marked handled once the threshold is passed, even when no drag began.
				e.Handled = true;
			}
		}

		private void ListTemplates_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			DynamicDraw.ComponentsInterface.CtrlTemplate template = 
				this.ListTemplates.SelectedItem as DynamicDraw.ComponentsInterface.CtrlTemplate;
			CtrlDrawManager.Instance.CurrentTemplate = template;
			if (template != null && template.Selected)
			{
				this._StartPt = Mouse.GetPosition(null);
			}
			else
			{
				this._StartPt = new Point(0, 0);
			}
		}
	}
}
