/*
 * Adds or edits an upgrade package record, depending on the action string "add" or "edit". On
 * load, the manufacturer list is fetched on a background task and bound on the UI thread while a
 * waiting box shows; in edit mode the fields are filled from the given package. Confirm copies the
 * fields into a package object, calls AddPackage or EditPackage, and closes the window on success.
 * The FTP button runs a login dialog and then a browser dialog, both given this window, and the
 * public ftp fields then fill the name, file name, path and size.
 */
using TELSAFEN.JSONRPC;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using TelsaFen.Common;
using SolteVan.Ctrl;
using SolteVan.Windows;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Controls.Primitives;

using FenroRen;
namespace PelreTor.WindowView
{
    /// <summary>
    /// UpgradePackageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UpgradePackageWindow : IsFitWindow
    {
        /// <summary>
        /// Only "add" and "edit" are acted on. Any other value loads no package fields and makes
        /// confirm send nothing.
        /// </summary>
        public UpgradePackageWindow(JsUpgradePackage _JsUpgradePackageModel, string _aciton)
        {


            InitializeComponent();
            action = _aciton;
            JsUpgradePackageModel = _JsUpgradePackageModel;
            Loaded += (sender, e) => 
                { 
                    initUI(); 
                };
        


        }

        void initUI()
        {   
            waitingBox.ShowWaiting();  

            // The server call runs off the UI thread. Binding goes through Dispatcher.Invoke
            // because WPF controls may only be touched on the thread that owns them.
            Task loadTask = new Task(() =>
            {
                List<JsFactoryInfo> JsFactoryList = loadFactorys();
              
                this.Dispatcher.Invoke(new Action(
             delegate
             {
                 CombFactory.ItemsSource = JsFactoryList;
                 if (JsFactoryList != null && JsFactoryList.Count > 0)
                 {
                     // The manufacturer is set again here because the edit code after Start can
                     // run before this callback. At that point the combo has no items, and its
                     // Items.Count check skips the selection.
                     if (action == "edit")
                     {
                         CombFactory.SelectedValue = JsUpgradePackageModel.manufacturer;
                     }
                     // Falls back to the first manufacturer when none matches or in add mode. A
                     // null or empty list leaves the combo empty.
                     if (CombFactory.SelectedIndex < 0)
                     {
                         CombFactory.SelectedIndex = 0;
                     }
                 }
                 //finish work, hide waiting.

                 waitingBox.HideWaiting();
             }));

            });
            loadTask.Start(); 
        
            
       
          
            if (action == "edit")
            {
              
                JsUpgradePackage task = JsUpgradePackageModel;
                txtDescription.Text = task.description;
                txtFileName.Text = task.fileName;

                if (CombFactory.Items.Count >0)
                {
                    CombFactory.SelectedValue = task.manufacturer;
                }
                txtPackageName.Text = task.name;
                // Any exception from selecting the template is caught and ignored, so the
                // remaining fields are still filled.
                try
                {
                    CombSuitTemplate.SelectedValue = task.objTemplate;
                }
                catch (Exception)
                {
                }
                txtFileSize.Text = task.size.ToString();
                txtSuitVersion.Text = task.suitVersion;
                txtFilePath.Text = task.url;

                txtVersion.Text = task.version;


            }
        }

        /// <summary>
        /// 加载厂商
        /// </summary>
        public List<JsFactoryInfo> loadFactorys()
        {

            RequestResult result = FenroRen.ObjM.Manager.UpgradePackageManager.Instance.getFactoryList();
            // Returns null on a server error; initUI then binds null and selects nothing.
            if (null == result.Error)
            {
                return result.Result as List<JsFactoryInfo>;

            }
            else
            {
                return null;
            }
        }

        private void ctrlExpanderButton_Click(object sender, RoutedEventArgs e)
        {
            // showSenior starts false, so the first click shows DescriptionSP, SuitVersionSP and
            // FactorySP.
            if (showSenior == true)
            {


                DescriptionSP.Visibility = Visibility.Collapsed;
                SuitVersionSP.Visibility = Visibility.Collapsed;
                FactorySP.Visibility = Visibility.Collapsed;
                showSenior = false;

            }
            else
            {
             
                DescriptionSP.Visibility = Visibility.Visible;
                SuitVersionSP.Visibility = Visibility.Visible;
                FactorySP.Visibility = Visibility.Visible;
                showSenior = true;
            }
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {

            JsUpgradePackage task = new JsUpgradePackage();
            // In edit mode the passed-in package object itself is changed, so the caller's object
            // holds the new values even when EditPackage fails.
            if (action == "edit")
            {
                task = JsUpgradePackageModel;
            }
            task.description = txtDescription.Text;

            task.fileName = txtFileName.Text;
            // With no manufacturers loaded, the manufacturer is sent as an empty string.
            if (CombFactory.Items.Count > 0)
            {
                task.manufacturer = CombFactory.SelectedValue.ToString();
            }
            else
            {
                task.manufacturer = "";
            }
            task.name = txtPackageName.Text;
            task.objTemplate = CombSuitTemplate.SelectedValue == null ? "" : CombSuitTemplate.SelectedValue.ToString();
            long size = 0;
               // A size that is not a whole number is stored as 0.
               long.TryParse(txtFileSize.Text, out size);
            task.size = size;
            task.suitVersion = txtSuitVersion.Text;

            // The upload timestamp is set only when adding, as the current local time in the
            // default DateTime string form; edits keep the existing value.
            if (action == "add")
            {
                task.uploadTimestampStr = DateTime.Now.ToString();
            }
            task.url = txtFilePath.Text;
            task.version = txtVersion.Text;

            RequestResult result;
            if (action == "add")
            {
                result = FenroRen.ObjM.Manager.UpgradePackageManager.Instance.AddPackage(task);

                if (null == result.Error)
                {

                    SolteVan.Ctrl.UIExtend.Tips(TelsaFen.Common.IsFitLanguageService.GetString("LNG_AddSuccess"));
                    this.Close();
                }
                else
                {
                    MsgBox.Error(TelsaFen.Common.IsFitLanguageService.GetString("LNG_AddFialed") +
                          result.Error.ErrMessage);
                }
            }
            else if (action == "edit")
            {
                result = FenroRen.ObjM.Manager.UpgradePackageManager.Instance.EditPackage(task);

                if (null == result.Error)
                {

                    SolteVan.Ctrl.UIExtend.Tips(TelsaFen.Common.IsFitLanguageService.GetString("LNG_EditSuccess"));
                    this.Close();
                }
                else
                {
                    MsgBox.Error(TelsaFen.Common.IsFitLanguageService.GetString("LNG_EditFailed") +
                          result.Error.ErrMessage);
                }
            }

        }



        private void Button_Click(object sender, RoutedEventArgs e)
        {
            loginFTP();
        }

        /// <summary>
        /// This class only reads these fields. Apart from their initial values, their contents come
        /// from code holding a reference to this window, such as the two dialogs that receive this.
        /// </summary>
        public string ftpServerIP;
        public string ftpRemotePath;
        public string ftpUserID;
        public string ftpPassword;
        public string ftpURI;
        public string ftpfilename = "";
        public string ftpfilesize = "";
        public string ftpresult = "";
        public bool ftpLoginClick = false;
        public void loginFTP()
        {
            FTPToolLogin win = new FTPToolLogin(this);
            win.Owner = (Application.Current.MainWindow);
            win.ShowDialog();
            // The browser dialog opens only when ftpLoginClick is true after the login dialog
            // closes. The form is filled only when ftpresult is "loginOK" afterwards.
            if (ftpLoginClick == true)
            {

                FTPToolWin win3 = new FTPToolWin(this);
                win3.Owner = (Application.Current.MainWindow);
                win3.ShowDialog();
                if (ftpresult == "loginOK")
                {
                    // A package name already typed is kept, while the file name field is always
                    // replaced.
                    if (txtPackageName.Text.Trim() == "")
                    {
                        txtPackageName.Text = ftpfilename;
                    }
                    txtFileName.Text = ftpfilename;
                    txtFilePath.Text = "ftp://" + ftpUserID + ":" + ftpPassword + "@" + ftpServerIP + ftpRemotePath;
                    txtFileSize.Text = ftpfilesize;          

                }
            }

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private bool showSenior = false;
        private JsUpgradePackage JsUpgradePackageModel = null;
        private string action = "";
    }
}
