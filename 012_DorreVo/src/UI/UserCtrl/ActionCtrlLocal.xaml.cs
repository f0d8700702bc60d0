/*
 * Builds and edits the action lists used in linkage configuration. ActionCtrlLocal keeps working
 * copies of actions in Actions and shows them in ListAction. A button on each row opens parameter
 * editing: video actions get a device picker dialog, whose callback ModifyActions writes the
 * chosen devices back. Sound alerts get a file dialog that copies the chosen audio file next to
 * the program. ActionSelectedWindow and TreeItemsConverter group actions from LinkageCmdManager by
 * classification into Tree_Classification nodes for a tree view; the window also pre-checks
 * entries by name and reads checked entries back out.
 */
using SolteVan.Ctrl;
using DorreVo.jsObj;
using DorreVo.Manager;
using DorreVo.Model;
using DorreVo.Model.ParamType;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using TelsaFen.Common;
using FenroRen.ObjM.VM;
using Forms = System.Windows.Forms;


namespace DorreVo.UI.UserCtrl
{
    
    #region 2019-05-31 联动配置中动作树列表加载以及选中动作处理
    /// <summary>
    /// ActionCtrlLocal.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class ActionCtrlLocal : UserControl, INotifyPropertyChanged
    {   
        /// <summary>
        /// 初始化
        /// </summary>
        public ActionCtrlLocal()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 主界面传入的已经选中的动作集合
        /// </summary>
        private List<DorreVo.jsObj.JsAction> _SelectedList = null;

        #region  事件

        #region INotify
        /// <summary>
        /// 当属性变更时发生此事件 
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 通知前台更新界面
        /// </summary>
        /// <param name="propName"></param>
        public virtual void Notify(string propName)
        {
            if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(propName));/*属性变更的具体信息*/ }
        }
        #endregion
        #endregion

        /// <summary>
        /// Backing list for Actions; setListActionContent fills it with clones and binds it to
        /// ListAction.
        /// </summary>
        private  List<DorreVo.jsObj.JsAction> _Actions = new List<DorreVo.jsObj.JsAction>();

        /// <summary>
        /// 获取当前选中的联动动作列表
        /// </summary>
        public List<DorreVo.jsObj.JsAction> Actions
        {
            // The getter raises PropertyChanged on every read, so each access sends a change
            // notification, including the Clear and Add calls made through the property.
            get
            {
                Notify("Actions");
                return _Actions;
            }

            set
            {
                _Actions = value;
                Notify("Actions");
            }
        }

        /// <summary>
        /// Set by OnParamCfg from the clicked row; ModifyActions uses its name to find the action
        /// to update, so it must be set before that callback runs.
        /// </summary>
        private JsAction _currentaction = null;

        /// <summary>
        /// 当前选中的Action
        /// </summary>
        public JsAction Currentaction
        {
            get { return _currentaction; }
            set
            {
                _currentaction = value;
            }
        }

        #region 函数

        /// <summary>
        /// Runs from a row's button, whose DataContext is the bound JsAction. The handling is
        /// chosen by the action's name; any name other than the three cases below does nothing
        /// beyond recording Currentaction.
        /// </summary>
        private void OnParamCfg(object sender, RoutedEventArgs e) //处理动作参数配置
        {
            //处理真实动作界面
            Button sd = sender as Button;
            if (sd.DataContext != null)
            {
                JsAction ja = sd.DataContext as JsAction;
                // Recorded before any dialog opens, because the dialog's callback ModifyActions
                // locates the action through Currentaction.
                Currentaction = ja;
                if (ja != null)
                {
                    string Name = ja.name;
                    if (!string.IsNullOrEmpty(Name))
                    {
                        switch (Name)
                        {
                            #region  //本地播放视频
                            // Falls through to the next case, so both video actions share the same
                            // device-selection dialog.
                            case "AutoPlayVideoWithPopupWindow":
                            #endregion
                            #region 通过视频抓拍图片存储
                            case "CapurePictureByVideo":
                                WParamsEditCtrlNew par = new WParamsEditCtrlNew();
                                // With no display name the stored ids are cleared, and that empty
                                // id is what UpdateComboboxDevice receives.
                                if (string.IsNullOrEmpty(ja.LinkdevicesName))
                                {
                                    ja.LinkdevicesId = string.Empty;
                                }
                                par.UpdateComboboxDevice(ja.LinkdevicesId);
                                // Subscribing before ShowDialog matters: ShowDialog blocks until
                                // the dialog closes, so the handler must already be attached when
                                // the dialog raises its event.
                                par.SenddevsEvent += new WParamsEditCtrlNew.SendSelectDevices(ModifyActions);

                                par.Width = 350; par.Height = 359;
                                // Owning the dialog by the main window keeps it in front of that
                                // window while it is modal.
                                par.Owner = Application.Current.MainWindow;
                                par.ShowDialog();
                                break;
                            #endregion
                            #region 播放音频
                            case "LocalSoundAlert":
                                string fullpathName = string.Empty;
                                string name = string.Empty;
                                // The out values are not used here; SetLocationPath updates the
                                // action itself.
                                SetLocationPath(ref ja, out  fullpathName, out name);
                                break;
                            #endregion
                        }
                    }
                }
            }

        }


        #region 更改摄像头选项
        /// <summary>
        /// Handler for the device dialog. It joins the chosen devices into comma-separated strings.
        /// For example, items Cam1 (Id 7) and Cam2 (Id 9) give devicesName "Cam1,Cam2" and
        /// devicesId "7,9". A null or empty list leaves both strings empty, which clears the
        /// action's devices.
        /// </summary>
        public void ModifyActions(object sender, List<ObjMonitoredVM> lstObjvm)
        {
            string devicesId = string.Empty;
            string devicesName = string.Empty;
            if (lstObjvm != null)
            {
                if (lstObjvm.Count > 0)
                {
                    foreach (ObjMonitoredVM item in lstObjvm)
                    {
                        if (item != null)
                        {
                            string identification = item.Name + ",";
                            devicesName += identification;
                            devicesId += $"{item.Id},";
                        }
                    }
                    // Drops the trailing comma added after the last item, e.g. "7,9," becomes
                    // "7,9".
                    devicesName = devicesName.Substring(0, devicesName.Length - 1);
                    devicesId = devicesId.Substring(0, devicesId.Length - 1);

                }
            }
            // Only the first action in Actions with the same name as Currentaction is updated, so
            // if two entries share a name only the first changes.
            var jsaction = Actions.Where(item => item.name == Currentaction.name).FirstOrDefault();
            if (jsaction != null)
            {
                jsaction.LinkdevicesId = string.Empty;
                jsaction.LinkdevicesName = string.Empty;
                if (jsaction.childParams != null)
                {
                    JsParam jv = jsaction.childParams.Where(i => i.name == "VideoObjId").FirstOrDefault();
                    if (jv != null)
                    {
                        // Checked actions get the joined ids as the VideoObjId value; unchecked
                        // ones get an empty ParamCombobox, so their device choice remains only in
                        // the Linkdevices fields set below.
                        if (jsaction.IsChecked)
                        {
                            jv.value = new ParamCombobox() { value = devicesId };
                        }
                        else
                        {
                            jv.value = new ParamCombobox() { };
                        }
                    }
                    JsParam je = jsaction.childParams.Where(i => i.name == "VideoMeteId").FirstOrDefault();
                    if (je != null)
                    {
                        if (jsaction.IsChecked)
                        {
                            je.value = new ParamCombobox() { value = "0" };//关联位置默认为0（0代表本地位置）
                        }
                        else
                        {
                            je.value = new ParamCombobox() { };
                        }
                    }


                }
                jsaction.UpdateParams();
                jsaction.LinkdevicesName = devicesName;
                jsaction.LinkdevicesId = devicesId;
                // A new list is bound rather than the same Actions instance. Assigning an
                // identical reference to ItemsSource does not make the ListView rebuild its rows,
                // while a fresh list holding the same JsAction objects does, so the updated device
                // names appear.
                List<DorreVo.jsObj.JsAction> actions = new List<DorreVo.jsObj.JsAction>();
                actions.AddRange(Actions);
                ListAction.ItemsSource = actions;
                ListAction.UpdateLayout();
            }

        }
        #endregion
        #region 更新地址
        /// <summary>
        /// Lets the user pick an .mp3 or .wav file, copies it into an images folder under the
        /// application's startup path, and points the action at the copy. Both out values start
        /// empty and stay empty if the dialog is cancelled or any step throws, so an empty result
        /// means nothing was applied.
        /// </summary>
        private void SetLocationPath(ref JsAction action, out string fullpathName, out string fileName)
        {

            OpenFileDialog openfile = new OpenFileDialog();
            openfile.Title = "选择音频文件";
            openfile.DefaultExt = ".wav";
            openfile.Filter = "(*.mp3, *.MP3, *.wav, *.WAV) | *.mp3; *.MP3; *.wav; *.WAV";
            fullpathName = string.Empty;
            fileName = string.Empty;
            if (openfile.ShowDialog() == true)
            {
                string sourcePath = openfile.FileName;
                try
                {
                    fullpathName = openfile.FileName;
                    fileName = new FileInfo(sourcePath).Name;
                    // The destination is the startup path, then images, then the bare file name.
                    // Picking ring.wav from any folder therefore yields images\ring.wav, and two
                    // files with the same name from different folders map to the same copy.
                    string copyPath = System.IO.Path.Combine(Forms.Application.StartupPath + "\\images", new FileInfo(sourcePath).Name);
                    // When the chosen file already is the destination (full paths compared
                    // case-insensitively), copying is skipped, since deleting the target first
                    // would remove the source itself.
                    if (!string.Equals(System.IO.Path.GetFullPath(copyPath), System.IO.Path.GetFullPath(sourcePath), StringComparison.OrdinalIgnoreCase))
                    {
                        if (File.Exists(copyPath))
                        {
                            // File.Copy without the overwrite flag throws if the target exists, so
                            // an existing copy is deleted first.
                            File.Delete(copyPath);
                            File.Copy(sourcePath, copyPath);
                        }
                        else
                        {
                            File.Copy(sourcePath, copyPath);
                        }
                    }


                    if (action != null)
                    {
                        if (action.childParams != null)
                        {
                            // Only the first parameter of type "FilePath" is set, and when the
                            // action is checked it receives the copied path, not the original one.
                            JsParam jv = action.childParams.Where(i => i.type == "FilePath").FirstOrDefault();
                            if (jv != null)
                            {
                                if (action.IsChecked)
                                {
                                    jv.value = new FilePath() { value = copyPath };
                                }
                                else
                                {
                                    jv.value = new FilePath();
                                }

                            }
                        }
                        // The device display fields are reused for the sound: the name field shows
                        // the file name and the id field holds the copied path.
                        action.LinkdevicesName = fileName;
                        action.LinkdevicesId = copyPath;
                        action.UpdateParams();
                        List<DorreVo.jsObj.JsAction> actions = new List<DorreVo.jsObj.JsAction>();
                        actions.AddRange(Actions);
                        ListAction.ItemsSource = actions;
                        ListAction.UpdateLayout();
                    }

                }
                catch (Exception)
                {
                    fullpathName = string.Empty;
                    fileName = string.Empty;

                }
            }
        }
        #endregion
        #endregion

        #region 占位
        #region 选中动作列表 --过滤
        /// <summary>
        /// Predicate that accepts only JsParam items whose isMust is true; any item that is not a
        /// JsParam makes the cast throw.
        /// </summary>
        private bool FilterByCondition(object item)
        {
            if (!((JsParam)item).isMust)
                return false;
            else
                return true;
        }
        #endregion

        #region 选中改变事件
        private void ListAction_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        #endregion


        #endregion

        #region TreeView相关

        /// <summary>
        /// 获取所有动作列表
        /// </summary>
        /// <returns></returns>
        public List<Tree_Classification> GetItemsSource()
        {
            //动作集合
            var actionsSet = LinkageCmdManager.Instance.CmdList.Select(x => x.ActionJs);
            // Builds tree data from the ActionJs of every command in
            // LinkageCmdManager.Instance.CmdList. The result has one Tree_Classification per
            // distinct classification value, and its Children hold one Tree_CheckedItem per action
            // in list order.
            if (actionsSet == null)
            {
                return null;
            }

            var dict = new Dictionary<string, List<Tree_CheckedItem>>();

            foreach (var item in actionsSet)
            {
                Tree_CheckedItem ti = new Tree_CheckedItem(item);

                //已经选中的处理
                if (_SelectedList != null)
                {
                    // An item is checked when _SelectedList holds any action with the same name;
                    // names are compared, not object identity.
                    if (_SelectedList.Where(cc => cc.name == item.name).FirstOrDefault() != null)
                        ti.IsChecked = true;
                }

                List<Tree_CheckedItem> lst = null;
                // TryGetValue either returns the existing group or leads to creating and
                // registering a new one. For example, actions classified X, Y, X give group X with
                // two children and group Y with one.
                if (dict.TryGetValue(item.classification, out lst))
                {
                    lst.Add(ti);
                }
                else
                {
                    lst = new List<Tree_CheckedItem>();
                    lst.Add(ti);
                    dict.Add(item.classification, lst);
                }
            }

            var retList = new List<Tree_Classification>();
            foreach (var key in dict.Keys)
            {
                Tree_Classification tc = new Tree_Classification();
                tc.Name = key;
                tc.Children = dict[key];
                retList.Add(tc);
            }

            return retList;
        }

        /// <summary>
        /// 根据已选种的动作集合，设置树状图数据
        /// </summary>
        public void setListActionContent()
        {
            // Clearing first means repeated calls replace the contents of Actions rather than
            // append to them.
            Actions.Clear();
            // SelectedList rebuilds the whole tree from the manager on each read, and it is read
            // twice here.
            if (SelectedList!=null)
            {
                foreach (JsAction item in SelectedList)
                {
                    // Actions holds the results of SerializableObject.Clone, not the items that
                    // SelectedList returned.
                    JsAction ja = TelsaFen.Common.SerializableObject.Clone<JsAction>(item);
                    Actions.Add(ja);
                }
            }

            // Binds the Actions instance itself; ModifyActions and SetLocationPath later rebind
            // ListAction to fresh lists holding the same objects.
            ListAction.ItemsSource = Actions;
        }

        /// <summary>
        /// 已经选中的动作列表
        /// </summary>
        public List<DorreVo.jsObj.JsAction> SelectedList
        {
            get
            {
                // Unlike ActionSelectedWindow.SelectedList, this returns every action in every
                // group regardless of IsChecked. It returns null only when GetItemsSource does.
                List<Tree_Classification> items = GetItemsSource();
                if (items != null)
                {
                    List<DorreVo.jsObj.JsAction> jlst = new List<DorreVo.jsObj.JsAction>();
                    foreach (Tree_Classification tc in items)
                    {
                        foreach (Tree_CheckedItem item in tc.Children)
                        {
                            jlst.Add(item.Cmd);
                        }
                    }

                    return jlst;
                }

                return null;
            }
        }
        #endregion
    }
#endregion

    #region 2019-05-31 动作浏览界面(旧)
    /// <summary>
    /// ActionSelectedWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ActionSelectedWindow : SolteVan.Ctrl.IsFitWindow
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public ActionSelectedWindow()
        {
            InitializeComponent();

            // F1 and F2 on the function bar act as OK and Cancel; the handlers ignore their
            // arguments, so null is passed.
            funcBar.F1_Action = () => { OnOK(null, null); };
            funcBar.F2_Action = () => { OnCancel(null, null); };
        }

        /// <summary>
        /// 主界面传入的已经选中的动作集合
        /// </summary>
        private IEnumerable<DorreVo.jsObj.JsAction> _SelectedList = null;

        /// <summary>
        /// 获取选中的动作列表
        /// </summary>
        public List<DorreVo.jsObj.JsAction> SelectedList
        {
            get
            {
                // Reads back from the tree, which works only after SetItemsSource; before that the
                // cast yields null and so does the getter. Only items with IsChecked true are
                // collected, group by group.
                List<Tree_Classification> items = ActionTree.ItemsSource as List<Tree_Classification>;
                if (items != null)
                {
                    List<DorreVo.jsObj.JsAction> jlst = new List<DorreVo.jsObj.JsAction>();
                    foreach (Tree_Classification tc in items)
                    {
                        foreach (Tree_CheckedItem item in tc.Children)
                        {
                            if (item.IsChecked)
                            {
                                jlst.Add(item.Cmd);
                            }
                        }
                    }

                    return jlst;
                }

                return null;
            }

            set
            {
                // The setter only stores the incoming selection, and it affects the tree only when
                // GetItemsSource runs afterwards, so assign it before calling SetItemsSource. The
                // getter does not return this value; it reports the tree's current check state.
                _SelectedList = value;
            }
        }

        #region 动作列表相关
        /// <summary>
        /// 获取所有动作列表
        /// </summary>
        /// <param name="actionsSet"></param>
        /// <returns></returns>
        public IEnumerable<Tree_Classification> GetItemsSource(IEnumerable<DorreVo.jsObj.JsAction> actionsSet)
        {
            // Same grouping as ActionCtrlLocal.GetItemsSource, but over a given set and
            // pre-checking by name against _SelectedList. It returns a List, which is what the
            // SelectedList getter's cast relies on.
            if (actionsSet == null)
            {
                return null;
            }

            var dict = new Dictionary<string, List<Tree_CheckedItem>>();

            foreach (var item in actionsSet)
            {
                Tree_CheckedItem ti = new Tree_CheckedItem(item);

                //已经选中的处理
                if (_SelectedList != null)
                {
                    if (_SelectedList.Where(cc => cc.name == item.name).FirstOrDefault() != null)
                        ti.IsChecked = true;
                }

                List<Tree_CheckedItem> lst = null;
                if (dict.TryGetValue(item.classification, out lst))
                {
                    lst.Add(ti);
                }
                else
                {
                    lst = new List<Tree_CheckedItem>();
                    lst.Add(ti);
                    dict.Add(item.classification, lst);
                }
            }

            var retList = new List<Tree_Classification>();
            foreach (var key in dict.Keys)
            {
                Tree_Classification tc = new Tree_Classification();
                tc.Name = key;
                tc.Children = dict[key];
                retList.Add(tc);
            }

            return retList;
        }

        /// <summary>
        /// 设置列表
        /// </summary>
        /// <param name="isServer"></param>
        public void SetItemsSource(bool isServer)
        {
            // isServer picks the source: false uses each command's ActionJs from CmdList, and true
            // uses CmdForServer directly.
            if (!isServer)
            {
                ActionTree.ItemsSource = GetItemsSource(DorreVo.Manager.LinkageCmdManager.Instance.CmdList.Select(x => x.ActionJs));
            }
            else
            {
                ActionTree.ItemsSource = GetItemsSource(DorreVo.Manager.LinkageCmdManager.Instance.CmdForServer);
            }
        }
        #endregion

        #region 事件
        private void OnOK(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it and makes
            // ShowDialog return this value.
            this.DialogResult = true;
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        #endregion
    }
    #endregion

    #region 2019-05-31 控件格式化输出
    //将树对应的控件的定义和数据分开，数据使用绑定的方式设置
    internal class TreeItemsConverter : IValueConverter
    {
        /// <summary>
        /// Groups actions by classification like the two other builders, but never sets IsChecked,
        /// so every item starts unchecked.
        /// </summary>
        private IEnumerable<Tree_Classification> GetItemsSource(IEnumerable<DorreVo.jsObj.JsAction> actionsSet)
        {
            if (actionsSet == null)
            {
                return null;
            }

            var dict = new Dictionary<string, List<Tree_CheckedItem>>();

            foreach (var item in actionsSet)
            {
                Tree_CheckedItem ti = new Tree_CheckedItem(item);
                List<Tree_CheckedItem> lst = null;
                if (dict.TryGetValue(item.classification, out lst))
                {
                    lst.Add(ti);
                }
                else
                {
                    lst = new List<Tree_CheckedItem>();
                    lst.Add(ti);
                    dict.Add(item.classification, lst);
                }
            }

            var retList = new List<Tree_Classification>();
            foreach (var key in dict.Keys)
            {
                Tree_Classification tc = new Tree_Classification();
                tc.Name = key;
                tc.Children = dict[key];
                retList.Add(tc);
            }

            return retList;
        }

        #region 接口实现
        /// <summary>
        /// 得到可以绑定到TreeView的数据
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A JsAction sequence is grouped directly; a LinkageCmd sequence is first projected to
            // each command's ActionJs. Any other value, including null, yields null.
            if (value is IEnumerable<DorreVo.jsObj.JsAction>)
            {
                return this.GetItemsSource(value as IEnumerable<DorreVo.jsObj.JsAction>);
            }
            if (value is IEnumerable<DorreVo.Model.LinkageCmd>)
            {
                return this.GetItemsSource((from x in value as IEnumerable<DorreVo.Model.LinkageCmd> select x.ActionJs));
            }

            return null;
        }

        /// <summary>
        /// 从显示数据获取生成数据
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The conversion works one way only; nothing is rebuilt from the tree data.
            return null;
        }
        #endregion
    }

    #endregion
} 
