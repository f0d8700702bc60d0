/*
 * Code-behind for a template list control. Its two handlers, wired from the markup, have empty
 * bodies, so selection changes and mouse moves trigger no action here.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace CyroRio.Diagrams.Ctrls.Controls {

	[System.ComponentModel.DesignTimeVisible(false)]
	public partial class BaseShapeCtrl : UserControl
	{
		public BaseShapeCtrl()
		{
			this.InitializeComponent();
		}

		private void ListTemplates_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
		}

		private void ListBox_PreviewMouseMove(object sender, MouseEventArgs e)
		{
		}
	}
}
