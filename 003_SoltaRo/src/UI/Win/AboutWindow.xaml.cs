using System.IO;
using System.Windows;
using System.Windows.Controls;
using FenroRen.User.Mananager;
using FenroRen.User.Mananger;
using TelsaFen.Common;
using SolteVan.Ctrl;
using SolteVan.Helper;
using SoltaRo;

namespace SoltaRo.UI.Win
{
	[System.ComponentModel.DesignTimeVisible(false)]
	public partial class AboutWindow : IsFitWindow
	{
		public AboutWindow()
		{
			InitializeComponent();
			this.Loaded += AboutWindow_Loaded;
		}

		private void AboutWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
			tbIP.Text = UserManager.Instance.SERVER_IP;
			tbPort.Text = UserManager.Instance.SERVER_PORT;
			tbUserName.Text = UserManager.Instance.UserName;
			// This is the file's modification time, so copying or touching the assembly changes
			// the displayed value.
			string updateDateTime = File.GetLastWriteTime(this.GetType().Assembly.Location).ToString("yyyyMMdd.HH");
			if (UserInfoManager.Instance.LoginUserCompany != null)
			{
				// When there is no company record or version string, tbVersion keeps whatever text
				// the XAML gave it.
				if (!string.IsNullOrEmpty(UserInfoManager.Instance.LoginUserCompany.systemVer))
				{
					tbVersion.Text = UserInfoManager.Instance.LoginUserCompany.systemVer;
				}
			}
			tbkBuildTime.Text = updateDateTime;
			tbkSoftName.Text = SystemConfigs.SystemNameConfig;

			if (string.IsNullOrEmpty(SystemConfigs.CompanyNameConfig))
			{
				tbCopyRight.Text = IsFitLanguageService.GetString("LNG_CompanyCopyRight");
			}
			else
			{
				tbCopyRight.Text = SystemConfigs.CompanyNameConfig + " CopyRight© 2015-2020";
			}
		}
	}
}
