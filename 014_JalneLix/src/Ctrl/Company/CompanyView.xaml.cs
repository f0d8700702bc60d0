/*
 * A user control that lists companies in a paged data grid, with search fields and add, edit and
 * delete buttons. The grid drives loading: LoadData calls GetSearchCondition to put a
 * JsCompanyCondition into the page info, then calls SearchData to query UserInfoManager with that
 * condition and set the total count. The add and delete paths reload the grid after they succeed.
 * Button access comes from PermissionManager plus a super-admin check.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using FenroRen.User;
using FenroRen.User.jsObj;
using FenroRen.User.Mananger;
using SolteVan.Ctrl;
using SolteVan.Windows;
using JalneLix.Windows.Company;
using IsFitDomain.Const;
using TelsaFen.Common;

namespace JalneLix.Ctrl.Company
{
	public partial class CompanyView : System.Windows.Controls.UserControl
	{
		public CompanyView()
		{
			InitializeComponent();
            Init();
		}
		
		private void Init()
		{
			// Both callbacks must be set before LoadData below, because the grid calls them to
			// build the query and fetch the page.
			this.dgCompany.OnPageCondition = this.GetSearchCondition;
			this.dgCompany.OnPageLoadData = this.SearchData;
			this.EnablePermissionContrl();
			this.dgCompany.LoadData();
		}

		private void EnablePermissionContrl()
		{
			PermissionManager.Instance.PermissionControl(typeof(CompanyViewMenuCommand).FullName, this.btnAdd, this.btnEdit, this.btnDelete, this.btnSearch);
			// This runs after PermissionControl, so for users who are not super-admins the add and
			// delete buttons stay hidden whatever that call set.
			if (!UserInfoManager.Instance.IsSuperAdmin) {
				this.btnAdd.Visibility = Visibility.Collapsed;
				this.btnDelete.Visibility = Visibility.Collapsed;
			}
		}
		
		void btnAdd_Click(object sender, RoutedEventArgs e)
		{
			CompanyWindow cpw = new CompanyWindow(IsFitDomain.Const.EnumDef.Mode.Add, null);
			// The grid reloads only when the dialog returns true, so a cancelled add leaves the
			// grid unchanged.
			if (cpw.ShowDialogExt(true) == true) {
				this.dgCompany.LoadData();
			}
		}

		void btnEdit_Click(object sender, RoutedEventArgs e)
		{
			JsCompanyInfo company = this.GetCurrentCompany();
			if (company == null) {
				UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2316"));
				return;
			}
			CompanyWindow cpw = new CompanyWindow(IsFitDomain.Const.EnumDef.Mode.Edit, company);
			cpw.ShowDialogExt(true);
		}
		
		void btnDelete_Click(object sender, RoutedEventArgs e)
		{
			JsCompanyInfo company = this.GetCurrentCompany();
			if (company == null) {
				UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2317"));
				return;
			}
			
			// This check runs before the confirmation, so the user is never asked to confirm a
			// delete that would be refused.
			if (this.IsCompanyHasGroup(company)) {
				UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2318"));
				return;
			}
			
			if (MsgBox.Question(IsFitLanguageService.GetString("LNG_CustomKey2319")) == MessageBoxResult.Yes) {
				var err = UserInfoManager.Instance.DeleteCompany(company.id);
				if (err != null) {
					MsgBox.Error(IsFitLanguageService.GetString("LNG_CustomKey2320") + err.ErrMessage);
					return;
				} else {
					this.dgCompany.LoadData();
				}
			}
		}

		void dgCompany_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Only a double click whose source sits inside a DataGridRow opens the editor, so
			// clicks on a header or an empty area do nothing.
			if (VisualDependency.IsDependencyHasParent<DataGridRow>(e.OriginalSource as DependencyObject)) {
			    this.btnEdit_Click(null, null);
			}
		}
		
		void btnSearch_Click(object sender, RoutedEventArgs e)
		{
			this.dgCompany.LoadData();
		}

		void btnReset_Click(object sender, RoutedEventArgs e)
		{
			this.txtCompanyName.Clear();
			this.txtContractName.Clear();
			this.txtPhone.Clear();
		}
		
		JsCompanyInfo GetCurrentCompany()
		{
			return this.dgCompany.SelectedItem as JsCompanyInfo;
		}
		
		IEnumerable SearchData(DataPageInfo pageInfo)
		{
			try {
				var result = UserInfoManager.Instance.QueryCompanies(
					(JsCompanyCondition)pageInfo.QueryCondition);
				if (result.Error == null) {
					var page = (result.Result as IsFitDomain.Common.PageQueryResult<JsCompanyInfo>);
					if (page != null) {
						// TotalNum takes maxCount so the grid can work out the page count. A null
						// page returns null and leaves TotalNum unchanged.
						pageInfo.TotalNum = page.maxCount;
						return page.data;
					} else {
						return null;
					}
				} else {
					pageInfo.TotalNum = 0;
					MsgBox.Error(IsFitLanguageService.GetString("LNG_CustomKey2321") + result.Error.ErrMessage);
					return null;
				}
			} catch(Exception ex) {
				MsgBox.Error(IsFitLanguageService.GetString("LNG_CustomKey2322"), ex);
				return null;
			}
		}
		
		bool GetSearchCondition(DataPageInfo pageInfo)
		{
			JsCompanyCondition condition = new JsCompanyCondition();
			condition.CompanyId = UserInfoManager.Instance.LoginUserDetail.companyId;
			// Dispatcher.Invoke reads the text boxes on the UI thread that owns them, which WPF
			// requires when this callback runs on another thread.
			this.Dispatcher.Invoke((Action)delegate {				
				condition.CompanyName = this.txtCompanyName.Text.Trim();
				condition.ContractPersoon = this.txtContractName.Text.Trim();
				condition.Phone = this.txtPhone.Text.Trim();
			});
			condition.PageSize = pageInfo.PageSize;
			condition.PageNo = pageInfo.CurrentPage;
			pageInfo.QueryCondition = condition;
			return true;
		}
		
		bool IsCompanyHasGroup(JsCompanyInfo company)
		{
			var groups = UserGroupManager.Instance.LoadGroups("0");
			if (groups.Count > 0) {
				return true;
			}
			return false;
		}
	}
}
