/*
 * Shows the factory list in a grid and opens FactoryDetailWindow to add or edit a row. Data is
 * loaded on the first Loaded event, again after each dialog closes, and after a delete succeeds.
 * LoadData shows a waiting box, fetches the list on a background Task through loadFactorys, and
 * returns to the UI thread with Dispatcher.Invoke to fill the grid. Row buttons take their record
 * from their own DataContext, so no grid selection is used.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Threading.Tasks;
using ICSharpCode.Core;

using TelsaFen.Common;
using FenroRen.ObjM.JsObj;
using FenroRen.Template.Model;
using PelreTor.Manager;
using PelreTor.Model.JsObjEx;
using FenroRen.ObjM.Manager;
using SolteVan.Windows;
using SolteVan.Ctrl;
using FenroRen.ObjM;
using TELSAFEN.JSONRPC;
namespace PelreTor.WindowView
{
    /// <summary>
    /// FactoryListWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FactoryListWindow : IsFitWindow
    {
        /// <summary>
        /// WPF can raise Loaded more than once for the same window; this flag limits the automatic
        /// load to the first time.
        /// </summary>
        private bool hasLoaded = false;

        public FactoryListWindow()
        {
            InitializeComponent();
            this.Loaded +=
                (sender, e) =>
                {
                    if (!hasLoaded)
                    {
                        hasLoaded = true;
                        LoadData();
                    }

                };

        }


        public void LoadData()
        {
            try
            {
                waitingBox.ShowWaiting();

                // Runs off the UI thread, so every control access inside it goes through
                // Dispatcher.Invoke.
                Action start = new Action(
                    () =>
                    {
                        try
                        {
                            //加载数据
                            List<JsFactoryInfo> JsFactoryList = loadFactorys();

                            //界面线程更新
                            Dispatcher.Invoke(new Action(() =>
                            {
                                FactoryListGd.ItemsSource = JsFactoryList;
                                waitingBox.HideWaiting();
                            }));
                        }
                        catch (Exception ex)
                        {
                            // Errors from the server call surface here, not in the outer catch,
                            // because they happen on the task's thread.
                            Dispatcher.Invoke(new Action(() =>
                            {
                                waitingBox.HideWaiting();
                                MsgBox.Error(IsFitLanguageService.GetString("LNG_LoadUpgradeExption"), ex);
                            }));

                        }


                    });
                Task task = new Task(start);
                task.Start();
            }
            catch (Exception e)
            {
                // Only covers failures while showing the waiting box or creating and starting the
                // task.
                waitingBox.HideWaiting();
                SolteVan.Windows.MsgBox.Error(IsFitLanguageService.GetString("LNG_LoadUpgradeFailed"), e);
            }
        }


        /// <summary>
        /// 获取工厂信息列表
        /// </summary>
        /// <returns></returns>
        public List<JsFactoryInfo> loadFactorys()
        {
            var retModel =  UpgradePackageManager.Instance.getFactoryList();

            if (retModel.Error == null)
            {
                // The as cast yields null if Result is not a List<JsFactoryInfo>, and a null
                // ItemsSource leaves the grid empty.
                return retModel.Result as List<JsFactoryInfo>;
            }
            else
            {
                // On a server error null is returned, so the grid is emptied instead of showing an
                // error message.
                return null;
            }

        }

        private void btnAddUpgradePackage_Click(object sender, RoutedEventArgs e)
        {
            FactoryDetailWindow addFactoryWin = new FactoryDetailWindow(null, "add");
            addFactoryWin.Owner = System.Windows.Application.Current.MainWindow;
            // ShowDialog blocks until the dialog closes, and the list is reloaded whether or not
            // anything was saved.
            addFactoryWin.ShowDialog();
            this.LoadData();
        }



        private void BtnEdit_Click(object sender, RoutedEventArgs e)
        {

            // The button sits inside the grid row, so its DataContext is the row to act on.
            JsFactoryInfo selectedItem = ((FrameworkElement)sender).DataContext as JsFactoryInfo;
            FactoryDetailWindow editFactoryWin = new FactoryDetailWindow(selectedItem, "edit");

            editFactoryWin.Owner = System.Windows.Application.Current.MainWindow;
            editFactoryWin.ShowDialog();

            this.LoadData();
           
        }

        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            JsFactoryInfo selectedItem = ((FrameworkElement)sender).DataContext as JsFactoryInfo;

            // selectedItem comes from the clicked button's row, so no grid row needs to be
            // selected here.
            if (MsgBox.Question(IsFitLanguageService.GetString("LNG_ConfirmDelete") + selectedItem.name+ "？") == MessageBoxResult.Yes)
            {
                // The delete is sent by id only after the user answers Yes; on failure the list is
                // not reloaded.
                RequestResult retModel = UpgradePackageManager.Instance.DeleteFactoryById(selectedItem.id);
                if (retModel.Error == null)
                {
                    UIExtend.Tips(IsFitLanguageService.GetString("LNG_DeleteSuccess"));
                    this.LoadData();
                }
                else
                {
                    MsgBox.Error(IsFitLanguageService.GetString("LNG_DelectFailed") + retModel.Error.ErrMessage);
                }
            }

        }
    }
}
