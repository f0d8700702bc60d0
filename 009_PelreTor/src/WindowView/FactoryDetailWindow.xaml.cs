/*
 * Edits or creates a single factory record in a dialog. The constructor stores the action string
 * and the given record, then initUI fills the form only in "edit" mode. On confirm, a fresh
 * JsFactoryInfo is built from the three text boxes and sent through UpgradePackageManager as an
 * add or an edit. Success shows a tip and closes the dialog; failure shows the server's error
 * message and keeps the dialog open.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using TelsaFen.Common;
using FenroRen.ObjM;
using FenroRen.User.Mananger;
using FenroRen.ObjM.JsObj;
using FenroRen.Template.Model;
using FenroRen.ObjM.Manager;
using SolteVan.Ctrl;
using SolteVan.Windows;
using PelreTor.Ctrl;

using PelreTor.Manager;
using PelreTor.Model;
using PelreTor.Model.JsObjEx;
using System.Collections.Concurrent;
using TELSAFEN.JSONRPC;

namespace PelreTor.WindowView
{
    /// <summary>
   /// FactoryDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FactoryDetailWindow : IsFitWindow
    {

        /// <summary>
        /// Only read in "edit" mode; the list window passes null when it opens this dialog for
        /// "add".
        /// </summary>
        private JsFactoryInfo JsFactoryInfoModel = null;
        /// <summary>
        /// Expected to be "add" or "edit"; any other value leaves the form blank and makes confirm
        /// do nothing.
        /// </summary>
        private string action = "";

        public FactoryDetailWindow( JsFactoryInfo _JsFactoryInfoModel, String _aciton)
        {
            InitializeComponent();
            this.action = _aciton;
            this.JsFactoryInfoModel = _JsFactoryInfoModel;
            initUI();
        }

        public void initUI()
        {
            if (action == "edit")
            {
                this.txtNumb.Text = this.JsFactoryInfoModel.id;
                this.txtName.Text = this.JsFactoryInfoModel.name;
                this.txtDescription.Text = this.JsFactoryInfoModel.description;
                // Locked so an edit is always sent with the same id the record was opened with.
                this.txtNumb.IsEnabled = false;

            }
        }


        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // A new object is built instead of changing the record passed in, so the list's row
            // object is left as it was if the call fails.
            JsFactoryInfo jsFactoryInfoModel = new JsFactoryInfo();
            jsFactoryInfoModel.id = this.txtNumb.Text;
            jsFactoryInfoModel.name = this.txtName.Text;
            jsFactoryInfoModel.description = this.txtDescription.Text;

            if (this.action == "add")
            {
                AddFactory(jsFactoryInfoModel);

            }
            else if (this.action == "edit")
            {
                EditFactory(jsFactoryInfoModel);
            }
        }


        private void AddFactory(JsFactoryInfo jsFactoryInfoModel)
        {
            RequestResult retModel = UpgradePackageManager.Instance.AddFactory(jsFactoryInfoModel);

            if (retModel.Error == null)
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_AddSuccess"));
                this.Close();
            }
            else
            {
                // The dialog stays open on failure so the user can correct the input and confirm
                // again.
                MsgBox.Error(IsFitLanguageService.GetString("LNG_AddFialed") + retModel.Error.ErrMessage);
            }
        }


        private void EditFactory(JsFactoryInfo jsFactoryInfoModel)
        {
            RequestResult retModel = UpgradePackageManager.Instance.EditFactory(jsFactoryInfoModel);

            if (retModel.Error == null)
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_EditSuccess"));
                this.Close();
            }
            else
            {
                MsgBox.Error(IsFitLanguageService.GetString("LNG_EditFailed") + retModel.Error.ErrMessage);
            }
        }
    }
}
