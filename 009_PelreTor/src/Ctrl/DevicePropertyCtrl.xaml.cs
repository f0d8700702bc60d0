/*
 * Hosts the device tree (tvObj) and the device configuration editor, and wires the function bar,
 * context menu and search box to add, save, delete, refresh and discovery actions. Selecting a
 * tree node stores it as ConfigManager.Instance.CurrentRelation and binds it into
 * ctrlDeviceConfigInfoNew. AddMonitored reads that shared relation as the parent device, while
 * delete reads the tree selection and save reads the editor's relation. Delete, save and refresh
 * each run their ConfigManager call inside ProgressBox.Show and report failures through message
 * boxes. Search walks the tree's data source recursively and hands matches to the search box,
 * whose confirmed choice is then selected in the tree.
 */
using FenroRen.CFG;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Model;
using FenroRen.Template.JsObj;
using FenroRen.Template.Model;
using TelsaFen.Common;
using PelreTor.Manager;
using PelreTor.Model;
using PelreTor.TempSelect;
using PelreTor.WindowView;
using IsFitDomain.Interface;
using SolteVan.Ctrl;
using SolteVan.Windows;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using SolteVan.Converter;

namespace PelreTor.Ctrl
{
    /// <summary>
    /// DevicePropertyCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class DevicePropertyCtrl : UserControl
    {
        public DevicePropertyCtrl()
        {
            InitializeComponent();

            Init();
        }

        void Init()
        {         
            // Starts false here; only RefreshMonitored in this control sets it to true, just
            // before reloading the relations.
            ConfigManager.Instance.AddReflashDevFlag = false;
            // F1, F2, F3, F5 and F7 map to add, save, delete, refresh and discovery; F4 and F6 get
            // no action and are hidden.
            funbar.F1_Action = new Action(AddMonitored);
            funbar.F2_Action = new Action(SaveMonitored);
            funbar.F3_Action = new Action(DeleteMonitored);
            funbar.F5_Action = new Action(RefreshMonitored);
            funbar.F4_Visibility = System.Windows.Visibility.Collapsed;
            funbar.F6_Visibility = System.Windows.Visibility.Collapsed;
            funbar.F7_Action = new Action(DeviceDisCover);
            // The search box gets its candidate list from OnSearchMonitored and reports the chosen
            // entry through ConfirmSelected.
            searchBox.SearchHanlder = new Func<string, IList>(OnSearchMonitored);
            searchBox.ConfirmSelected += new EventHandler(searchBox_ConfirmSelected);           
        }

        /// <summary>
        /// Only an ObjRelation selection updates the shared current relation and rebinds the
        /// editor; a null or other selection leaves both as they were.
        /// </summary>
        private void tvObj_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ObjRelation objRel = tvObj.SelectedItem as ObjRelation;
            if (objRel != null)
            {
                ConfigManager.Instance.CurrentRelation = objRel;
                ctrlDeviceConfigInfoNew.BindData(objRel, false);
            }
        }

        //右键菜单绑定事件。
        private void menuItemSyn_Click(object sender, RoutedEventArgs e)
        {
            SynMonitored();
        }

        private void menuItemCopy_Click(object sender, RoutedEventArgs e)
        {
            CopyMonitord();
        }

        private void menuItemAdd_Click(object sender, RoutedEventArgs e)
        {
            AddMonitored();
        }

        private void menuItemADelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteMonitored();
        }

        private void menuItemSave_Click(object sender, RoutedEventArgs e)
        {
            SaveMonitored();
        }

        private void menuItemRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshMonitored();
        }

        private void menuExpandAll_Click(object sender, RoutedEventArgs e)
        {
            ExpandAllTreeNode();
        }

        private void menuCollapseAll_Click(object sender, RoutedEventArgs e)
        {
            CollapseAllTreeNode();
        }

        /// <summary>
        /// Moves the tree selection to the relation picked in the search box; senders that are not
        /// a SearchBox, or picks that are not an ObjRelation, are ignored.
        /// </summary>
        void searchBox_ConfirmSelected(object sender, EventArgs e)
        {
            SearchBox searchBox = sender as SearchBox;
            if (searchBox != null)
            {
                ObjRelation objRelation = searchBox.SelectItem as ObjRelation;
                if (objRelation != null)
                {
                    tvObj.SelectNode(objRelation);
                }
            }
        }

        IList OnSearchMonitored(string nameOrSpell)
        {
            return FindObjRelationByNameOrSpell(nameOrSpell);
        }

        /// <summary>
        /// Upper-cases the query once so each display name can be compared case-insensitively; a
        /// DataSource that is unset or not an IList&lt;ObjRelation&gt; yields an empty list.
        /// </summary>
        List<ObjRelation> FindObjRelationByNameOrSpell(string nameOrSpell)
        {
            var lstObjRelation = new List<ObjRelation>();
            var lstTree = this.tvObj.DataSource as IList<ObjRelation>;
            if (lstTree != null)
            {
                nameOrSpell = nameOrSpell.ToUpper();
                FindObjRelationByNameOrSpell(lstTree, nameOrSpell, ref lstObjRelation);
            }
            return lstObjRelation;

        }

        /// <summary>
        /// Depth-first walk that adds each node whose upper-cased DisplayName contains the query or
        /// whose Monitored.Id equals it, then descends into its children. The count check before
        /// each node stops the walk once more than 20 matches exist, so the result holds at most
        /// 21. Example: query "ab" becomes "AB", and a node named "Lab Camera" matches through "LAB
        /// CAMERA".
        /// </summary>
        void FindObjRelationByNameOrSpell(IList<ObjRelation> items, string pyOrName, ref List<ObjRelation> lstObjRelation)
        {
            if (items.Count > 0)
            {
                foreach (ObjRelation item in items)
                {
                    if (lstObjRelation.Count > 20)
                    {
                        break;
                    }
                    if (item.DisplayName.ToUpper().Contains(pyOrName) || item.Monitored.Id == pyOrName)
                    {
                        lstObjRelation.Add(item);
                    }
                    if (item.HasChildren)
                    {
                        FindObjRelationByNameOrSpell((IList<ObjRelation>)item.NodeChildren, pyOrName, ref lstObjRelation);
                    }
                }
            }
        }



        /// <summary>
        /// Registered with ExpanderLevel.First as the default; the CLR property below only wraps
        /// GetValue and SetValue.
        /// </summary>
        public static readonly DependencyProperty ExpanderLevelProperty = DependencyProperty.Register("ExpanderLevel", typeof(ExpanderLevel), typeof(DevicePropertyCtrl), new FrameworkPropertyMetadata(ExpanderLevel.First));

        public ExpanderLevel ExpanderLevel
        {
            get
            {
                return (ExpanderLevel)GetValue(ExpanderLevelProperty);
            }
            set
            {
                SetValue(ExpanderLevelProperty, value);
            }
        }



        /// <summary>
        /// Resolves a drag event's original source to a Border: the source itself when it is one,
        /// otherwise its nearest Border ancestor; null when the source is not a FrameworkElement.
        /// </summary>
        Border GetListItemLineBorder(DragEventArgs e)
        {
            Border border = null;
            FrameworkElement elment = e.OriginalSource as FrameworkElement;
            if (elment != null)
            {
                if (elment is Border)
                {
                    border = (Border)elment;
                }
                else
                {
                    border = VisualDependency.FindVisualParent<Border>(elment);
                }
            }
            return border;
        }

        /// <summary>
        /// Copies the tree's selection into ConfigManager for callers outside this control; a null
        /// or non-ObjRelation selection keeps the previous CurrentRelation.
        /// </summary>
        public void SetCurrentRelation()
        {
            ObjRelation objRelation = this.tvObj.SelectedItem as ObjRelation;
            if (objRelation != null)
            {
                ConfigManager.Instance.CurrentRelation = objRelation;
            }
        }

        #region 菜单操作

        //添加设备
        void AddMonitored()
        {
            // The parent comes from the shared CurrentRelation, which a double-click or refresh
            // sets to null; then the window opens with a null parent.
            ObjMonitored objMonitored = null;
            if (ConfigManager.Instance.CurrentRelation != null)
            {
                objMonitored = ConfigManager.Instance.CurrentRelation.Monitored;
            }
            if (objMonitored != null)
            {
                // An NVR parent (catalog compared case-insensitively) opens the window with the
                // first template whose catalog is exactly "CHANNEL" and the "CHANNEL" argument;
                // without such a template, or for any other parent, no template is preset.
                if (objMonitored.Template.Catalog.ToUpper() == "NVR")
                {
                    List<ObjTemplate> templates = ConfigManager.Instance.TemplatesObj;
                    var tempObj = templates.Where(item => item.Catalog == "CHANNEL").FirstOrDefault();
                    if (tempObj != null)
                    {
                        DeviceWindowNew win = new DeviceWindowNew(tempObj, objMonitored, "CHANNEL");
                        win.ShowDialogExt(true);
                    }
                    else
                    {
                        DeviceWindowNew win = new DeviceWindowNew(null, objMonitored);
                        win.ShowDialogExt(true);
                    }
                }
                else
                {
                    DeviceWindowNew win = new DeviceWindowNew(null, objMonitored);
                    win.ShowDialogExt(true);
                }

            }
            else
            {
                DeviceWindowNew win = new DeviceWindowNew(null, objMonitored);
                win.ShowDialogExt(true);
            }            
        }

        //复制设备
        void CopyMonitord()
        {
            ObjRelation copyObj = null;
            if (ConfigManager.Instance.CurrentRelation != null)
            {
                copyObj = ConfigManager.Instance.CurrentRelation.Clone() as ObjRelation;
            }

        }

        //删除设备
        void DeleteMonitored()
        {
            // Delete acts on the tree's current selection, not on the shared CurrentRelation.
            ObjRelation objRelation = this.tvObj.SelectedItem as ObjRelation;
            if (objRelation == null)
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_SelectDeviceDelete"));
                return;
            }
            // The default root area is protected only when both its id matches and its template is
            // an area.
            if (objRelation.Monitored.Id == DeviceTreeHelper.DefaultRootAreaID && objRelation.Monitored.Template.IsArea)
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_ParentAreaCannotDel"));
                return;
            }
            var strMessage = IsFitLanguageService.GetString("LNG_ConfirmDeleteDevice");
            // With children present, the base question is wrapped in the children-count message,
            // whose format takes the count as argument 0 and the base text as argument 1.
            if (objRelation.Children.Count > 0)
            {
                strMessage = string.Format(IsFitLanguageService.GetString("LNG_SelectDeivceHaveChildren"), objRelation.Children.Count, strMessage);
            }
            if (MsgBox.Question(strMessage) != MessageBoxResult.Yes)
            {
                return;
            }

            ProgressInfo info = new ProgressInfo
            {
                Title = IsFitLanguageService.GetString("LNG_DeleteDevice"),
                Message = IsFitLanguageService.GetString("LNG_DeleteDeviceWaiting"),
                TotalValue = 0
            };

            // A non-null result from DeleteRelation counts as failure and is shown as-is; an
            // exception gets the localized failure text. Both go through Dispatcher.Invoke so the
            // message box is raised on this control's dispatcher.
            ProgressBox.Show(info, obj =>
            {
                try
                {
                    var sendError = ConfigManager.Instance.DeleteRelation(objRelation);
                    if (sendError != null)
                    {
                        this.Dispatcher.Invoke((Action)(() =>
                       {
                           MsgBox.Error(sendError);
                       }));
                        return;
                    }
                }
                catch (Exception ex)
                {
                    this.Dispatcher.Invoke((Action)(() =>
                   {
                       MsgBox.Error(IsFitLanguageService.GetString("LNG_DeleteDeviceFailed"), ex);
                   }));
                }
            });
        }
        //保存设备
        void SaveMonitored()
        {
            ObjRelation objRelation = this.tvObj.SelectedItem as ObjRelation;
            if (objRelation == null)
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_SelectSaveDevice"));
                return;
            }

            // The tree selection only acts as a guard; the relation actually saved is the one the
            // editor control exposes, which must also be non-null.
            objRelation = ctrlDeviceConfigInfoNew.ObjRelation;
            if (objRelation == null)
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_SelectSaveDevice"));
                return;
            }
            // Validation runs before the confirmation prompt, so invalid input never reaches the
            // question or the save.
            if (!ctrlDeviceConfigInfoNew.Validate())
            {
                return;
            }
            if (MsgBox.Question(IsFitLanguageService.GetString("LNG_ConfirmSveDevice")) != MessageBoxResult.Yes)
            {
                return;
            }

            ProgressInfo info = new ProgressInfo
            {
                Title = IsFitLanguageService.GetString("LNG_SaveDevice"),
                Message = IsFitLanguageService.GetString("LNG_SaveDeviceWaiting"),
                TotalValue = 0
            };

            // A non-null result from SaveRelation counts as failure, and its ErrMessage is
            // appended to the localized failure prefix.
            ProgressBox.Show(info, obj =>
            {
                try
                {
                    var sendError = ConfigManager.Instance.SaveRelation(objRelation);
                    if (sendError != null)
                    {
                        this.Dispatcher.Invoke((Action)(() =>
                       {
                           MsgBox.Error(IsFitLanguageService.GetString("LNG_SaveDeviceFailed") + sendError.ErrMessage);
                       }));
                        return;
                    }
                }
                catch (Exception ex)
                {
                    this.Dispatcher.Invoke((Action)(() =>
                   {
                       MsgBox.Error(IsFitLanguageService.GetString("LNG_RefreshDeviceException"), ex);
                   }));
                }
            });
        }


        //同步在线状态
        void SynMonitored()
        {

        }

        /// <summary>
        /// True only when UnitProperty is a JsGatewayInfo instance; a null UnitProperty gives
        /// false.
        /// </summary>
        bool IsGateway(ObjRelation objRelation)
        {
            bool isGateway = false;
            if (objRelation.UnitProperty is JsGatewayInfo)
            {
                isGateway = true;
            }
            return isGateway;
        }

        //搜索
        void DeviceDisCover()
        {
            // BeginInvoke queues the dialog, so the F7 handler returns before the modal discovery
            // window, owned by the main window, opens.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                OnvifDiscoveryWindow discWindow = new OnvifDiscoveryWindow();
                discWindow.Owner = Application.Current.MainWindow;
                discWindow.ShowDialog();
            }));
        }

        /// <summary>
        /// 刷新设备列表
        /// </summary>
        void RefreshMonitored()
        {
            // The flag is set and BeforeRefreshHandler is raised before CurrentRelation is
            // cleared, so handlers can still read the old current relation.
            ConfigManager.Instance.AddReflashDevFlag = true;
            if (BeforeRefreshHandler != null)
            {
                BeforeRefreshHandler(this, new EventArgs());
            }
            ConfigManager.Instance.CurrentRelation = null;
            ProgressInfo info = new ProgressInfo
            {
                Title = IsFitLanguageService.GetString("LNG_RefreshDevice"),
                Message = IsFitLanguageService.GetString("LNG_RefreshDeviceWait"),
                TotalValue = 0
            };

            // RefreshRelation runs inside the progress box; an exception is appended to the
            // localized text and shown with MsgBox.Error directly from this callback.
            ProgressBox.Show(info, obj =>
            {
                try
                {
                    ConfigManager.Instance.RefreshRelation();
                }
                catch (Exception ex)
                {
                    MsgBox.Error(IsFitLanguageService.GetString("LNG_RefreshDeviceException") + ex);
                }
            });
        }

        /// <summary>
        /// Raised by RefreshMonitored before CurrentRelation is cleared and the reload starts.
        /// </summary>
        public event EventHandler BeforeRefreshHandler;

        //展开树
        void ExpandAllTreeNode()
        {
            tvObj.ExpandAll();
        }

        //收缩树
        void CollapseAllTreeNode()
        {
            tvObj.CollapsedAll();
        }


        #endregion

        #region PropertyGrid
        void AddPropertyGrid(object jsResouce)
        {
            Xceed.Wpf.Toolkit.PropertyGrid.PropertyGrid pgrid = new Xceed.Wpf.Toolkit.PropertyGrid.PropertyGrid();
            pgrid.ShowSearchBox = false;
            pgrid.FontSize = 13;
            pgrid.UpdateTextBoxSourceOnEnterKey = true;
            pgrid.AutoGenerateProperties = true;
            pgrid.DataContext = jsResouce;
            pgrid.SelectedObject = jsResouce;
            pgrid.Margin = new Thickness(5, 5, 0, 5);
        }

        #endregion

        /// <summary>
        /// Clears both the tree selection and the shared CurrentRelation, so a following add opens
        /// with no parent device.
        /// </summary>
        private void tvObj_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.tvObj.SelectedItem = null;
            ConfigManager.Instance.CurrentRelation = null;
        }
    }
}
