/*
 * Language picker. On load it lists LanguageService's languages and preselects the one whose name
 * matches IsFitAppLang.LangName, ignoring case. Clicking a language's button selects it and
 * applies it at once to ResourceService and the application. The confirm button only closes the
 * dialog with a true result.
 */
using System.Windows;
using System.Windows.Controls;
using ICSharpCode.Core;
using SolteVan.Ctrl;
using SolteVan.Helper;
using ICSharpCode.SharpDevelop;

namespace SoltaRo.UI.Win
{
	[System.ComponentModel.DesignTimeVisible(false)]
	public partial class InternationalizationWindow : IsFitWindow
	{
		public InternationalizationWindow()
		{
			InitializeComponent();
			this.Loaded += new RoutedEventHandler(InternationalizationWindow_Loaded);
		}

		private void InternationalizationWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
			lbLanguage.ItemsSource = LanguageService.Languages;
			foreach (ICSharpCode.SharpDevelop.Language item in ICSharpCode.SharpDevelop.LanguageService.Languages)
			{
				if (item.Name.Equals(IsFitAppLang.LangName, System.StringComparison.OrdinalIgnoreCase))
				{
					lbLanguage.SelectedItem = item;
					break;
				}
			}
		}

		private void btnConfirm_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			this.DialogResult = true;
		}

		private void btnSelectLanguage_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// Each button's DataContext is the Language of its list item. A sender without a
			// Language context is ignored.
			ICSharpCode.SharpDevelop.Language btn = (sender as Button).DataContext as ICSharpCode.SharpDevelop.Language;
			if (btn != null)
			{
				lbLanguage.SelectedItem = btn;
				ResourceService.Language = btn.Code;
				IsFitAppLang.ApplyLang(btn.Name);
			}
		}
	}
}
