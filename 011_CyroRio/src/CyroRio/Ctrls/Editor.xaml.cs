/*
 * Hosts the station-configuration designer: the user picks a station from ObjSelectCob, and its
 * layout is loaded from the server into MyDesigner. The layout can be saved locally, saved to or
 * deleted from the server, or copied to other stations. Server records are keyed by the current
 * user id and the station's numeric object id. Copying replays the layout in the hidden
 * CopyDesigner and rebinds each item to the matching device under the target station. The canvas
 * is only changed through the Dispatcher inside ProgressBox callbacks. The shared listObj field
 * holds the results of each device search.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Xml.Linq;
using FenroRen.Cache;
using FenroRen.ObjM.ExtendBusinessInterface;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using FenroRen.Template.Extend;
using FenroRen.User.jsObj;
using FenroRen.User.Mananager;
using SolteVan.Ctrl;
using SolteVan.Windows;
using TelsaFen;
using TelsaFen.Common;
using CyroRio.Common;
using CyroRio.Diagrams.Ctrls.Htmls;
using CyroRio.Windows;
using DynamicDraw;
using DynamicDraw.ComponentsInterface;
using DynamicDraw.UserCtl;
using IsFitDomain.Interface;
using FenroRen.ObjM.Manager;

namespace CyroRio.Ctrls
{
    /// <summary>
    /// Editor.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)] 
    public partial class Editor : UserControl
    {
        /// <summary>
        /// The designer starts in edit mode and is registered with the shared CtrlDrawManager
        /// before LoadRecentTmpFile runs, so that call already sees this canvas; the control
        /// templates are loaded first, so the restored layout finds them.
        /// </summary>
        public Editor()
        {
            InitializeComponent();
            MyDesigner.IsEditMode = true;
            CtrlDrawManager.Instance.Canvas = MyDesigner;
            CtrlDrawManager.Instance.LoadAllControl();
            CtrlDrawManager.Instance.LoadRecentTmpFile();
            // The station list comes from the shared cache, and its items are read back as
            // DataTreeItem in the selection handlers.
            ObjSelectCob.ItemsSource = DataSourceCache.Stations;
            this.Loaded += Editor_Loaded;

            // The shared manager can open the bottom tip popup through this delegate.
            CtrlDrawManager.Instance.mydelegate += new CtrlDrawManager.myDelegate(TipShow);
        }

        /// <summary>
        /// Preselects the logged-in user's own object when it is a station. Its layout is then
        /// loaded by calling the selection handler directly; that handler ignores its event args,
        /// so null values are enough.
        /// </summary>
        void Editor_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataSourceCache.Stations!=null)
            {
                if (!string.IsNullOrEmpty(UserManager.Instance.ObjId))
                {
                    var userObj = ObjCfgManager.Instance.FindWorthObj(UserManager.Instance.ObjId);
                    if (userObj != null && userObj.Model.Template.IsStation())
                    {
                        ObjSelectCob.SelectedValue = UserManager.Instance.ObjId;
                        ObjSelectCob_SelectedItemChanged(this, new RoutedPropertyChangedEventArgs<object>(null, null));
                    }
                }
            }
        }

        public void SetEditMode(bool isEditMode)
        {
            MyDesigner.IsEditMode = isEditMode;
        }

        /// <summary>
        /// Only when the main window is maximized, pins the designer's explicit Width and Height to
        /// its current rendered size.
        /// </summary>
        private void SetDesignCanvasSize()
        {
            if (Application.Current.MainWindow.WindowState == WindowState.Maximized)
            {
                double width = MyDesigner.ActualWidth;
                double height = MyDesigner.ActualHeight;

                MyDesigner.Width = width;
                MyDesigner.Height = height;
            }
        }

        void TipShow( )
        {
            popusBottom2.IsOpen = true;
        }

        /// <summary>
        /// Scratch list shared by GetTemplateAllObj and the recursive SearchObj; each
        /// GetTemplateAllObj call clears it before a new search.
        /// </summary>
        private List<ObjMonitoredVM> listObj = new List<ObjMonitoredVM>();

        /// <summary>
        /// A blank id or "0" counts as no selection and empties the canvas. A non-station clears
        /// IsSelectStation and shows a prompt. A station loads its server layout behind a progress
        /// box.
        /// </summary>
        private void ObjSelectCob_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            DataTreeItem obj = ObjSelectCob.SelectedItem as DataTreeItem;
            if (obj != null && !string.IsNullOrWhiteSpace(obj.Id) && obj.Id!="0")
            {
                CtrlDrawManager.Instance.CurrentObjId = obj.Id;
                CtrlDrawManager.Instance.CurrentTreeItem = obj;
                // ObjSource is cast straight to ObjMonitoredVM; any other source type would throw
                // here.
                if (!((ObjMonitoredVM)obj.ObjSource).Model.Template.IsStation())
                {
                    CtrlDrawManager.Instance.IsSelectStation = false;
                    MsgBox.Information("请选择待编辑的基站");
                }
                else
                {
                    CtrlDrawManager.Instance.IsSelectStation = true;
                    // BeginInvoke queues the load, so the selection change finishes before the
                    // progress box opens.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var pInfo = new ProgressInfo() { Message = "正在加载基站组态信息，请稍等..." };
                            ProgressBox.Show(pInfo, (pInfoNew) =>
                            {
                                try
                                {
                                    MyDesigner.StationId = ((ObjMonitoredVM)obj.ObjSource).Model.Id;
                                    JsUserObjCustomConfiguration js = new JsUserObjCustomConfiguration();
                                    js.id.userId = UserManager.Instance.UserId;
                                    // int.Parse throws on a non-numeric id; inside this try block,
                                    // that is reported through the error box below.
                                    js.id.objId = int.Parse(obj.Id);
                                    // The resource is addressed as the JS object's ResouceURI plus
                                    // "/" plus its composite Id built from the user and object
                                    // ids.
                                    var getRes = UserManager.Instance.GetResource<JsUserObjCustomConfiguration>(js.ResouceURI + "/" + js.Id);

                                    // Canvas changes are marshalled back to the UI thread with
                                    // Dispatcher.Invoke.
                                    this.Dispatcher.Invoke(new Action(() =>
                                    {
                                        if (getRes != null)
                                        {
                                            var el = XElement.Parse(getRes.paramValue);
                                            MyDesigner.Open(el);
                                        }
                                        else
                                        {
                                            // With no stored layout, the station starts from a
                                            // black, empty canvas with nothing selected.
                                            MyDesigner.Background = Brushes.Black;
                                            MyDesigner.Children.Clear();
                                            MyDesigner.SelectionService.ClearSelection();
                                        }
                                    }));
                                }
                                catch (Exception ex)
                                {
                                    MsgBox.Error("加载基站组态失败。", ex);
                                }
                            });
                        }));
                   
                }
               
            }
            else
            {
                MyDesigner.Children.Clear();
                MyDesigner.SelectionService.ClearSelection();
            }
            
        }

        private void SaveToServer_Click(object sender, RoutedEventArgs e)
        {
            SaveConfigurationToServer();
        }

        /// <summary>
        /// Only a station can be saved; its id is converted with Convert.ToInt32, which throws on
        /// non-numeric text.
        /// </summary>
        private void SaveConfigurationToServer()
        {
            var obj = ObjSelectCob.SelectedItem as DataTreeItem;
            if (!IsStation(obj))
            {
                MsgBox.Error("请选择基站后再保存到服务器。");
                return;
            }

            DesignerHelper.SaveDesignerToServer(Convert.ToInt32(obj.Id), MyDesigner);
        }

        private void SaveToLocal_Click(object sender, RoutedEventArgs e)
        {
            MyDesigner.SaveToLocalFile();
        }

        /// <summary>
        /// Reloads the selected station's layout from the server, replacing unsaved edits. On
        /// success it also writes the result to the manager's temporary file.
        /// </summary>
        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            DataTreeItem obj = ObjSelectCob.SelectedItem as DataTreeItem;
            if (!IsStation(obj))
            {
                MsgBox.Error("请选择基站");
                return;
            }
            
            // IsStation has already rejected null, so this branch only filters out blank or "0"
            // ids.
            if (obj != null && !string.IsNullOrWhiteSpace(obj.Id) && obj.Id != "0")
            {
                        JsUserObjCustomConfiguration js = new JsUserObjCustomConfiguration();
                        js.id.userId = UserManager.Instance.UserId;
                        js.id.objId = int.Parse(obj.Id);
                        var getRes = UserManager.Instance.GetResource<JsUserObjCustomConfiguration>(js.ResouceURI + "/" + js.Id);
                        
                            if (getRes != null)
                            {
                                var el = XElement.Parse(getRes.paramValue);
                                MyDesigner.Open(el);
                                CtrlDrawManager.Instance.SaveToTmpFile();
                            }
                            else
                            {
                                // Unlike the selection handler, a missing server layout clears the
                                // items but keeps the current background.
                                MyDesigner.Children.Clear();
                                MyDesigner.SelectionService.ClearSelection();
                            }

            }
            else
            {
                MyDesigner.Children.Clear();
                MyDesigner.SelectionService.ClearSelection();
            }
            
        }

        /// <summary>
        /// Copies the current layout to every station chosen in the CopyToStation dialog. For each
        /// one, device bindings are rebound to that station's own devices. The layout XML and an
        /// HTML rendering are then saved. Progress is counted against the number of selected ids.
        /// </summary>
        private void CopyToStation_Click(object sender, RoutedEventArgs e)
        {
            CopyToStation copyToStation = new CopyToStation();
            var res = copyToStation.ShowDialog();
            bool b = true;
            if (res.GetValueOrDefault()==b && res.HasValue)
            {
                if (copyToStation.listObjSelect.Count > 0)
                {
                    var pInfo = new ProgressInfo() { Title = "复制至服务器", Message = "正在复制至服务器，请稍等...", TotalValue = copyToStation.listObjSelect.Count };
                    ProgressBox.Show(pInfo, (pInfoNew) =>
                        {
                            // Both values are filled on the UI thread and then used by the
                            // progress callback.
                            XElement rootCurrent = null;
                            IEnumerable<DesignerItem> designerItems=null ;
                            this.Dispatcher.Invoke(new Action(() =>
                                {
                                    // The layout is cloned into the hidden CopyDesigner so
                                    // remapping never touches the visible canvas. CopyDesigner is
                                    // reopened from this layout for each station, so every station
                                    // starts from the original bindings.
                                    rootCurrent = MyDesigner.SaveToXML();
                                    
                                    CopyDesigner.IsEditMode = true;
                                    CopyDesigner.Open(rootCurrent);
                                    CopyDesigner.Width = MyDesigner.ActualWidth;CopyDesigner.Height = MyDesigner.ActualHeight;
                                    // OfType is a lazy query. Each later foreach runs it again
                                    // over CopyDesigner.Children, so it sees the items from the
                                    // most recent Open.
                                    designerItems =  CopyDesigner.Children.OfType<DesignerItem>();
                                }));

                            string devIdName = "DevId";
                            string meteIdName = "MeteId";
                            // Counts, per source device id, how many items in the current station
                            // pass have already been rebound from that device.
                            Dictionary<string,int> dictObjNum = new Dictionary<string,int>();
                            string strObjId = null;
                            int num = 0;
                            
                            XElement rootSave = null;
                            string copyHtml = string.Empty;
                            System.Threading.Thread.Sleep(100);
                            if (rootCurrent != null)
                            {
                                foreach (var strId in copyToStation.listObjSelect)
                                {
                                    var obj = ObjCfgManager.Instance.FindWorthObj(strId);
                                    // Ids that are not stations are skipped without advancing the
                                    // progress.
                                    if (!obj.Model.Template.IsStation())
                                    {
                                        continue;
                                    }
                                
                                    pInfo.Message = "正在复制组态到 " + obj.Name + "，请稍等...";
                                    rootSave = null;
                                    this.Dispatcher.Invoke(new Action(() =>
                                        {
                                            dictObjNum.Clear();
                                            CopyDesigner.Open(rootCurrent);
                                            foreach (var desIt in designerItems)
                                            {
                                                try
                                                {
                                                    BindingOpt  bindingOpt  = desIt.BindingOpt;
                                                    if (bindingOpt != null)
                                                    {
                                                        // Only items whose binding has a non-empty DevId are
                                                        // rebound; others are saved unchanged.
                                                        string psId = ReflexHelper.GetPropertyValue(bindingOpt, devIdName);
                                                        if (!string.IsNullOrEmpty(psId))
                                                        {
                                                            ObjMonitoredVM objTemp = ObjCfgManager.Instance.FindWorthObj(psId);
                                                            // This continue skips only the current item; the
                                                            // loop moves on to the next one.
                                                            if (objTemp == null) { continue; }
                                                            string templateName = objTemp.Model.Template.Name;
                                                            var objCurrent = ObjCfgManager.Instance.FindWorthObj(strId);
                                                            // Collects, in depth-first order starting from the
                                                            // target station, every object whose template name
                                                            // matches the source device's template.
                                                            var lstObjIds = GetTemplateAllObj(objCurrent, templateName);
                                                            
                                                            strObjId = "0";
                                                            num = 0;
                                                            // TryGetValue sets num to 0 for a device not seen
                                                            // yet in this pass.
                                                            dictObjNum.TryGetValue(psId, out num);
                                                            // The nth item bound to a device maps to the nth
                                                            // match. For example, with matches [x, y], three
                                                            // items bound to device A become x, y, then x again.
                                                            // If there are no matches, FirstOrDefault yields
                                                            // null.
                                                            if (lstObjIds.Count > num)
                                                            {
                                                                strObjId = lstObjIds.ElementAt(num);
                                                            }
                                                            else
                                                            { 
                                                                strObjId = lstObjIds.FirstOrDefault();
                                                            }
                                                        
                                                            // Incremented per source device, so items bound to
                                                            // different devices keep separate counters.
                                                            dictObjNum[psId] = num + 1;

                                                            if (!string.IsNullOrEmpty(psId))
                                                            {
                                                                ReflexHelper.SetPropertyValue(bindingOpt, devIdName, strObjId);
                                                            }
                                                    
                                                            string meteId = ReflexHelper.GetPropertyValue(bindingOpt, meteIdName);
                                                            ReflexHelper.SetPropertyValue(bindingOpt, meteIdName, meteId);

                                                            if (desIt.Content is IConfiguration)
                                                            {
                                                                ((IConfiguration)desIt.Content).ObjId = strObjId;
                                                            }
                                                        }
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    // The return leaves only this station's UI pass, and
                                                    // rootSave stays null for it.
                                                    MsgBox.Error("复制组态对象异常", ex);
                                                    return;
                                                }
                                            }
                                            // The HTML is produced by an HtmlDesigner built on
                                            // MyDesigner from the remapped CopyDesigner, on the UI
                                            // thread.
                                            rootSave = CopyDesigner.SaveToXML();
                                            copyHtml = new HtmlDesigner(MyDesigner).CopyToHtml(CopyDesigner);
                                        }));
                                    

                                    if (rootSave != null)
                                    {
                                        // Two records are written for each station: the layout XML
                                        // with the default type, then the HTML with type 1.
                                        JsUserObjCustomConfiguration jsConfig = new JsUserObjCustomConfiguration();
                                        jsConfig.id.userId = UserManager.Instance.UserId;
                                        jsConfig.id.objId = int.Parse(strId);
                                        jsConfig.paramValue = rootSave.ToString();
                                        var saved =UserManager.Instance.SaveResourceInfo(jsConfig);
                                        jsConfig.id.type = 1;
                                        string bkFileName = System.IO.Path.GetFileName(CopyDesigner._BKFileName);
                                        // The "[IMG]" placeholder in the HTML is replaced by the
                                        // file name of CopyDesigner's background file.
                                        jsConfig.paramValue = copyHtml.Replace("[IMG]", bkFileName);
                                        // The second save is called first in the expression, so it
                                        // always runs even if the first one failed; saved is true
                                        // only if both succeed.
                                        saved = UserManager.Instance.SaveResourceInfo(jsConfig) && saved;
                                        if (!saved)
                                        {
                                            MsgBox.Error("服务器保存失败！");
                                        }
                                        else
                                        {
                                            // Progress advances only when both saves succeed.
                                            pInfo.IncreaseProgress(1);
                                            // The sleeps keep each status message on screen long
                                            // enough to read.
                                            System.Threading.Thread.Sleep(500);
                                            pInfo.Message = "保存成功";
                                            System.Threading.Thread.Sleep(100);
                                        }
                                    }

                                }

                            }
                        });
                }
               
                
            }
        }

        /// <summary>
        /// Returns the ids of all objects under obj, including obj itself, whose template name
        /// equals templateName, in pre-order. It rebuilds the shared listObj on every call.
        /// </summary>
        private List<string> GetTemplateAllObj(ObjMonitoredVM obj,string templateName )
        {
            if (listObj == null)
            {
                listObj = new List<ObjMonitoredVM>();
            }
            listObj.Clear();
            SearchObj(obj, templateName);
            List<string> listObjId = new List<string>();
            foreach (var item in listObj)
            {
                listObjId.Add(item.Id);
            }
            return listObjId;
        }
      
        /// <summary>
        /// Returns false for null, for an object whose template Catalog is null or empty, and for
        /// non-station templates.
        /// </summary>
        private bool IsStation( DataTreeItem obj)
        {

            if (obj != null && !string.IsNullOrEmpty(((ObjMonitoredVM)obj.ObjSource).Model.Template.Catalog)) 
            {
                if (((ObjMonitoredVM)obj.ObjSource).Model.Template.IsStation())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Recursive pre-order walk that appends matches to listObj. The bool result is always
        /// false and is ignored by every caller.
        /// </summary>
        private bool SearchObj(ObjMonitoredVM obj, string templateName)
        {
            if (templateName == obj.Model.Template.Name)
            {
                listObj.Add(obj);
            }
            if (obj.Children != null && obj.Children.Count > 0)
            {
                foreach (var item in obj.Children)
                {
                    SearchObj(item, templateName);
                }
            }
            return false;
        }

        /// <summary>
        /// After a Yes confirmation, deletes the server layout for the current user and station and
        /// clears the canvas.
        /// </summary>
        private void DeleteCurrentToServer_Click(object sender, RoutedEventArgs e)
        {
            DataTreeItem obj = ObjSelectCob.SelectedItem as DataTreeItem;
            if (!IsStation(obj))
            {
                MsgBox.Error("请选择基站");
                return;
            }

            if (MsgBox.Question("确定删除服务器中该基站的组态？") != MessageBoxResult.Yes)
            {
                return;
            }
            var pInfo = new ProgressInfo() { Title = "删除服务器中的基站组态", Message = "正在删除，请稍等..." };
            // The layout is captured on the UI thread before the progress box opens; it only gates
            // the delete and is not sent.
            XElement root = MyDesigner.SaveToXML();
            ProgressBox.Show(pInfo,  (pInfoNew) =>
            {
                System.Threading.Thread.Sleep(200);
                if (root != null)
                {
                    JsUserObjCustomConfiguration jsConfig = new JsUserObjCustomConfiguration();
                    jsConfig.id.userId = UserManager.Instance.UserId;
                    jsConfig.id.objId = int.Parse(obj.Id);
                    var res = UserManager.Instance.DeleteResourceInfo(jsConfig);
                    if (!res)
                    {
                        MsgBox.Error("删除服务器基站组态失败！");
                    }
                    else
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            MyDesigner.Background = Brushes.Black;
                            MyDesigner.Children.Clear();
                        }));
                        pInfo.Message = "基站组态删除成功";
                        System.Threading.Thread.Sleep(1000);
                    }
                }

                
            });
            // Reloads after the progress box returns; if the server no longer returns a layout,
            // Refresh_Click clears the canvas.
            Refresh_Click(this, new RoutedEventArgs());
        }

        /// <summary>
        /// Each wheel event scrolls one line, up for a positive Delta and down otherwise, whatever
        /// the wheel's magnitude.
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            ScrollViewer scroll = sender as ScrollViewer;
            if (scroll != null)
            {
                if (e.Delta > 0)
                {
                    scroll.LineUp();
                }
                else
                {

                    scroll.LineDown();
                }
            }
        }

        /// <summary>
        /// Accordion behaviour: expanding one Expander collapses its sibling Expanders in the Grid.
        /// The expanded one's row gets star height to take the free space, and every other row
        /// becomes Auto.
        /// </summary>
        private void StackPanel_Expanded(object sender, RoutedEventArgs e)
        {
            Expander expander = e.OriginalSource as Expander;
            Grid stackPanel = sender as Grid;
            
            if (stackPanel != null && expander != null)
            {
                if (expander.IsExpanded)
                {
                    var lst = stackPanel.Children.OfType<Expander>().ToList();
                    if (lst.Count > 0)
                    {
                        lst.ForEach(exp =>
                            {
                                if (exp != expander)
                                {
                                    // Collapsing these siblings raises their Collapsed events,
                                    // which Grid_Collapsed also turns into Auto rows.
                                    exp.IsExpanded = false;
                                }
                            });
                    }
                    var row = Grid.GetRow(expander);
                    for (int i=0; i <stackPanel.RowDefinitions.Count; i++  )
                    {
                        if (i == row)
                        {
                            stackPanel.RowDefinitions[i].Height = new GridLength(1, GridUnitType.Star);
                        }
                        else
                        {
                            stackPanel.RowDefinitions[i].Height = new GridLength(0, GridUnitType.Auto);
                        }
                    }
                }
               

            }
        }

        /// <summary>
        /// Grid.GetRow returns 0 for an Expander with no Row set, so row 0 would be resized in that
        /// case.
        /// </summary>
        private void Grid_Collapsed(object sender, RoutedEventArgs e)
        {
            Expander expander = e.OriginalSource as Expander;
            Grid stackPanel = sender as Grid;
            if (stackPanel != null && expander != null)
            {
                var row = Grid.GetRow(expander);
                stackPanel.RowDefinitions[row].Height = new GridLength(0, GridUnitType.Auto);
            }
        }

        /// <summary>
        /// Hides any tab Expander whose TemplatesCtrl has no items. An ItemsSource that is not an
        /// IList is treated as empty too.
        /// </summary>
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            Grid grdTabs = sender as Grid;
            if (grdTabs != null)
            {
                var lst = grdTabs.Children.OfType<Expander>().ToList();
                if (lst.Count > 0)
                {
                    lst.ForEach(item =>
                        {
                            if (item.Content is TemplatesCtrl)
                            {
                                IList itemsSource =  ((TemplatesCtrl)item.Content).ItemsSource as IList;
                                if (itemsSource == null || itemsSource.Count == 0)
                                {
                                    item.Visibility = System.Windows.Visibility.Collapsed; 
                                }

                            }
                        });
                }
            }
        }
    }
}
