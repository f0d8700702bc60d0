/*
 * Turns presses on direction buttons into StartControl and StopControl events for pan-tilt-zoom
 * control. Each handler reads the button's Tag, parses it case-insensitively into a ControlType,
 * and sends it with the current slider speed truncated to an int. Plain buttons capture the mouse
 * on press and remember the button in pressedButton, so the release stops the same command. Repeat
 * buttons share the isButtonMouseUp flag so that a Click arriving after release is skipped.
 */
using FenroRen;
namespace SolteVan.Ctrl
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;

	/// <summary>
    /// EasyPTZControl.xaml 的交互逻辑
    /// </summary>
	public partial class EasyPTZControl
	{
		/// <summary>
		/// Handlers pair each StartControl with a StopControl carrying the same ControlType, so
		/// subscribers can match a stop to its start by type; with no subscribers attached, presses
		/// do nothing.
		/// </summary>
		public event ControlHandle StartControl;
		public event ControlHandle StopControl;

		/// <summary>
		/// The direction button whose press raised the current StartControl.
		/// </summary>
		private Button pressedButton;
		
	    public delegate void ControlHandle(object sender, PTZControlEventArgs e);

		public EasyPTZControl()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// GridButton_PreviewMouseLeftButtonDown
		/// </summary>
		/// <param name="sender">Object</param>
		/// <param name="e">MouseButtonEventArgs</param>
		private void GridButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			e.Handled = true;
			// e.Source is the element that raised the routed event, so this finds the pressed
			// button even when the handler sits on an enclosing element.
			var button = e.Source as Button;

			// Without a Tag there is no command to parse, so nothing starts and pressedButton
			// keeps its earlier value.
			if (button == null || button.Tag == null) return;
			var controlCommandType = button.Tag.ToString();
			// The parse ignores case, so a Tag differing from a member name only in case maps to
			// that member; a Tag matching no member makes Enum.Parse throw before any event is
			// raised.
			var controlType = (ControlType)Enum.Parse(typeof(ControlType), controlCommandType, true);
			pressedButton = button;
			// Capturing sends the matching mouse-up to this button even after the pointer has left
			// it, so the release handler still raises StopControl.
			button.CaptureMouse();
			if (this.StartControl != null)
			{
				// Speed is the slider value truncated toward zero, e.g. 3.7 gives 3.
				this.StartControl(this, new PTZControlEventArgs(controlType, (int)sldspeed.Value));
			}
		}

		/// <summary>
		/// GridButton_PreviewMouseLeftButtonUp
		/// </summary>
		/// <param name="sender">Object</param>
		/// <param name="e">MouseButtonEventArgs</param>
		private void GridButton_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			e.Handled = true;
			// The stop targets the button saved on press, not the one under the pointer; clearing
			// the field first means a second release without a new press returns without another
			// StopControl.
			var button = pressedButton;
			pressedButton = null;

			if (button == null || button.Tag == null) return;
			button.ReleaseMouseCapture();
			var controlCommandType = button.Tag.ToString();
			var controlType = (ControlType)Enum.Parse(typeof(ControlType), controlCommandType, true);
			if (this.StopControl != null)
			{
				this.StopControl(this, new PTZControlEventArgs(controlType, (int)sldspeed.Value));
			}
		}

		/// <summary>
		/// GridRepeatButton_PreviewMouseLeftButtonDown
		/// </summary>
		/// <param name="sender">Object</param>
		/// <param name="e">MouseButtonEventArgs</param>
		private void GridRepeatButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			e.Handled = true;
			var button = sender as Button;

			if (button == null || button.Tag == null) return;
			var controlCommandType = button.Tag.ToString();
			var controlType = (ControlType)Enum.Parse(typeof(ControlType), controlCommandType, true);
			if (this.StartControl != null)
			{
				this.StartControl(this, new PTZControlEventArgs(controlType, (int)sldspeed.Value));
			}
		}

		/// <summary>
		/// GridButton_Click
		/// </summary>
		/// <param name="sender">Object</param>
		/// <param name="e">RoutedEventArgs</param>
		private void GridButton_Click(object sender, RoutedEventArgs e)
		{
			e.Handled = true;
			var button = e.Source as Button;

			if (button == null || button.Tag == null) return;

			var controlCommandType = button.Tag.ToString();
			var controlType = (ControlType)Enum.Parse(typeof(ControlType), controlCommandType, true);

			if (this.StartControl != null)
			{
				this.StartControl(this, new PTZControlEventArgs(controlType, (int)sldspeed.Value));
			}
		}

		/// <summary>
		/// Set on each repeat-button release and cleared by the next GridRepeatButton_Click, which
		/// then returns early, so a click delivered after release does not raise StartControl once
		/// StopControl has gone out.
		/// </summary>
		bool isButtonMouseUp = false;

		/// <summary>
		/// GridRepeatButton_Click
		/// </summary>
		/// <param name="sender">Object</param>
		/// <param name="e">RoutedEventArgs</param>
		private void GridRepeatButton_Click(object sender, RoutedEventArgs e)
		{
			if (isButtonMouseUp)
			{
				isButtonMouseUp = false;
				return;
			}
			e.Handled = true;
			var button = sender as Button;

			if (button == null || button.Tag == null) return;

			var controlCommandType = button.Tag.ToString();
			var controlType = (ControlType)Enum.Parse(typeof(ControlType), controlCommandType, true);
			if (this.StartControl != null)
			{
				this.StartControl(this, new PTZControlEventArgs(controlType, (int)sldspeed.Value));
			}
			isButtonMouseUp = false;
		}


		/// <summary>
		/// GridRepeatButton_PreviewMouseLeftButtonUp
		/// </summary>
		/// <param name="sender">Object</param>
		/// <param name="e">MouseButtonEventArgs</param>
		private void GridRepeatButton_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Set before the Tag check, so even an untagged release makes the next repeat click be
			// skipped.
			isButtonMouseUp = true;
			var button = sender as Button;

			if (button == null || button.Tag == null) return;
			var controlCommandType = button.Tag.ToString();

			var controlType = (ControlType)Enum.Parse(typeof(ControlType), controlCommandType, true);
			if (this.StopControl != null)
			{
				this.StopControl(this, new PTZControlEventArgs(controlType, (int)sldspeed.Value));
			}
		}
	}
}
