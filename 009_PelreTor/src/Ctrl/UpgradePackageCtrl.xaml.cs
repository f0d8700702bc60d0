/*
 * A WPF control that shows upgrade packages in a grid and lets the user add, edit or delete them,
 * or open factory management. The list is fetched on a background task the first time the control
 * loads, with a waiting box shown meanwhile. Results and errors are passed back to the UI thread
 * through the Dispatcher. Add and edit open a modal UpgradePackageWindow and reload the list after
 * it closes. Delete asks for confirmation, calls the package manager and reloads only on success.
 */
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GARNOVIA.Common;
using PelreTor.WindowView;
using TelsaFen.Common;
using SolteVan.Windows;
using System.Threading.Tasks;
using SolteVan.Ctrl;
using TELSAFEN.JSONRPC;

namespace PelreTor.Ctrl
{
    /// <summary>
    /// UpgradePackageCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class UpgradePackageCtrl : UserControl
    {
        /// <summary>
        /// Loaded can fire again whenever the control re-enters the visual tree, so this flag
        /// limits the automatic load to the first time.
        /// </summary>
        private bool hasLoaded = false;

        public UpgradePackageCtrl()
        {
            InitializeComponent();
            // The header texts set in XAML are replaced once, at construction, by their RotateText
            // form.
            tbkUpgradeTask.Text = CommonFunction.RotateText(tbkUpgradeTask.Text);
            tbkUpgradePack.Text = CommonFunction.RotateText(tbkUpgradePack.Text);

            this.Loaded += (sender, e) =>
            {
                if (!hasLoaded)
                {
                    hasLoaded = true;
                    this.LoadData();
                }
            };
        }

        /// <summary>
        /// Shows the waiting box on the UI thread, then fetches on a separate task so the UI stays
        /// responsive; every path hides the box again.
        /// </summary>
        public void LoadData()
        {
            try
            {
                this.waitingBox.ShowWaiting();
                Task task = new Task(() =>
                {
                    try
                    {
                        List<JsUpgradePackage> JsUpgradePackageList = this.loadUpdatePages();
                        // The grid and waiting box belong to the UI thread, so the fetched list
                        // must be handed back through Invoke.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            this.PackgesGd.ItemsSource = JsUpgradePackageList;
                            this.waitingBox.HideWaiting();
                        }));
                    }
                    catch (Exception ex)
                    {
                        // Errors raised while fetching surface here; the outer catch only covers
                        // failures before the task starts.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            this.waitingBox.HideWaiting();
                            MsgBox.Error(IsFitLanguageService.GetString("LNG_LoadUpgradeExption"), ex);
                        }));
                    }
                });
                task.Start();

            }
            catch (Exception ex)
            {
                this.waitingBox.HideWaiting();
                MsgBox.Error(IsFitLanguageService.GetString("LNG_LoadUpgradeFailed"), ex);
            }
        }

        public List<JsUpgradePackage> loadUpdatePages()
        {
            return null;
        }

        private void btnAddUpgradePackage_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the window closes, so the following LoadData picks up
            // whatever the dialog saved.
            UpgradePackageWindow win = new UpgradePackageWindow(null, "add");
            win.Owner = Application.Current.MainWindow;
            win.ShowDialog();
            this.LoadData();
        }

        private void btnFactoryManage_Click(object sender, RoutedEventArgs e)
        {
            FactoryListWindow win = new FactoryListWindow();
            win.Owner = Application.Current.MainWindow;
            win.ShowDialog();
        }

        private void EditButton_Click(object sender, RoutedEventArgs e)
        {
            // The button sits inside the grid row, so its DataContext is the row to act on.
            var dataItem = ((FrameworkElement)sender).DataContext as JsUpgradePackage;
            UpgradePackageWindow win = new UpgradePackageWindow(dataItem, "edit");
            win.Owner = Application.Current.MainWindow;
            win.ShowDialog();
            this.LoadData();
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            var dataItem = ((FrameworkElement)sender).DataContext as JsUpgradePackage;
            // The prompt is the localized question followed directly by the package name.
            if (MsgBox.Question(IsFitLanguageService.GetString("LNG_ConfirmDeleteUpgradePack") + dataItem.name) == MessageBoxResult.Yes)
            {
                RequestResult result = UpgradePackageManager.Instance.DeletePackageById(dataItem.id);
                // A null Error means the delete succeeded, and only then is the grid reloaded.
                if (result.Error == null)
                {
                    UIExtend.Tips(IsFitLanguageService.GetString("LNG_DeleteSuccess"));
                    this.LoadData();
                }
                else
                {
                    UIExtend.Tips(IsFitLanguageService.GetString("LNG_DelectFailed"));
                }
            }
        }
    }
}
