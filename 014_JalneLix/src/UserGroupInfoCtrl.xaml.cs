using System.Windows.Controls;

namespace JalneLix
{
	/// <summary>
	/// Interaction logic for UserGroupInfoCtrl.xaml
	/// </summary>
	public partial class UserGroupInfoCtrl : System.Windows.Controls.UserControl
	{
		public UserGroupInfoCtrl()
		{
			InitializeComponent();
		}
	}
}
