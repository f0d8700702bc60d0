/*
 * A user control for choosing one priority business among the ILoadBusiness implementations found
 * by reflection. LoadData builds one radio button per implementation, with the instance as its
 * DataContext, and pre-checks the one whose full type name equals the saved PriorityBusinness.
 * Saving writes that type name to the user XML file, or deletes the entry when nothing is checked,
 * and then calls GetWorthObjs inside a progress box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TelsaFen.Common;
using SolteVan.Windows;
using IsFitDomain.Interface;
using IsFitDomain.Const;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Extend;
using FenroRen.User.Mananger;

namespace JalneLix.Ctrl.Config
{
	public partial class BusinessConfig : System.Windows.Controls.UserControl
	{
		public BusinessConfig()
		{
			InitializeComponent();
			
			this.LoadData();
		}
		
		void LoadData()
		{
			this.spBusinessItems.Children.Clear();
			var configs = ReflexHelper.GetObjectByInterface(typeof(ILoadBusiness));
			var cfgObj = ObjCfgManager.Instance.GetTradeBusinnessConfig();
			if (configs != null) {
				foreach (var config in configs) {
					ILoadBusiness business = config as ILoadBusiness;
					// The match is a substring test on the full type name, so any class whose name
					// contains StartBussiness is left out.
					if (config.GetType().FullName.Contains("StartBussiness")) {
						//业务启动 已经在主界面常用模块直接实现。不需要在此处选择
						continue;
					}
					RadioButton rb = new RadioButton();
					rb.DataContext = config;
					// A shared GroupName makes the buttons mutually exclusive, so at most one is
					// checked when saving.
					rb.GroupName = "BusinessConfig";
					rb.Content = business.Name;
					rb.Margin = new Thickness(5);

					if (cfgObj != null && cfgObj.PriorityBusinness.Equals(config.GetType().FullName)) {
						rb.IsChecked = true;
					}
					this.spBusinessItems.Children.Add(rb);
				}
			}
		}

		void btnSave_Click(object sender, RoutedEventArgs e)
		{
			if (MsgBox.Question(IsFitLanguageService.GetString("LNG_CustomKey2324")) == MessageBoxResult.Yes) {
				ProgressInfo progress = new ProgressInfo
					{
						Title = IsFitLanguageService.GetString("LNG_CustomKey2325"),
						Message = IsFitLanguageService.GetString("LNG_CustomKey2326"),
						TotalValue = 0
					};
				// The choice is read here, before ProgressBox.Show is given the lambda, and the
				// lambda then uses only this captured result.
				var iLoadBusiness = this.GetCheckedBusiness();
				ProgressBox.Show(progress, (info) => {
				                 	try {
				                 		System.Threading.Thread.Sleep(500);
				                 		TradeBusinnessConfig tbc = new TradeBusinnessConfig();
				                 		XMLProcess xmlPro = new XMLProcess(SolteVan.Helper.GarnoViaXmlPath.UserXmlFilePath);
				                 		if (iLoadBusiness == null) {
				                 			// When no button is checked, the stored config is
				                 			// removed, which is what saving after Reset does.
				                 			xmlPro.Delete<TradeBusinnessConfig>(tbc);
				                 		} else {
				                 			tbc.PriorityBusinness = iLoadBusiness.GetType().FullName;
				                 			xmlPro.Save<TradeBusinnessConfig>(tbc);
				                 		}
				                 		info.Message = IsFitLanguageService.GetString("LNG_CustomKey2327");
				                 		System.Threading.Thread.Sleep(1000);
				                 		ObjCfgManager.Instance.GetWorthObjs();
				                 		info.Message = IsFitLanguageService.GetString("LNG_CustomKey2328");
				                 		System.Threading.Thread.Sleep(1000);
				                 	} catch(Exception ex) {
				                 		MsgBox.Error(IsFitLanguageService.GetString("LNG_CustomKey2329"), ex);
				                 	}
				                 });
			}
		}
		
		/// <summary>
		/// 获取选中的业务
		/// </summary>
		/// <returns></returns>
		ILoadBusiness GetCheckedBusiness()
		{
			foreach (object control in this.spBusinessItems.Children) {
				RadioButton rb = control as RadioButton;
				// Children that are not RadioButtons are skipped, and the first checked button
				// wins.
				if (rb != null && rb.IsChecked.Value) {
					return rb.DataContext as ILoadBusiness;
				}
			}
			return null;
		}

		void btnReset_Click(object sender, RoutedEventArgs e)
		{
			foreach (object control in this.spBusinessItems.Children) {
				RadioButton rb = control as RadioButton;
				if (rb != null) {
					rb.IsChecked = false;
				}
			}
		}
	}
}
