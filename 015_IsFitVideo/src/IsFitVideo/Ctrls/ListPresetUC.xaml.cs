/*
 * Lists the presets of one monitored camera by querying it through OnvifCameraCtrl, and lets the
 * user go to, save, delete and add presets and link presets to monitored test points. Init stores
 * the object and picks ControlType. LoadPresets queries the first stream measurement on a worker
 * task and returns the rows to the UI thread, raising BeginLoadPreset before and
 * LoadPresetCompleted after; the event's Message is filled when nothing was found. Saving a preset
 * and linking test points both read the camera's relation list from ObjCfgManager, change it and
 * write it back before the camera or the linked objects are told. Most actions end by calling
 * LoadPresets again so the grid shows the device's current list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenroRen.ObjM.VM;
using GARNOVIA.Common;
using FenroRen.ObjM.Model;
using System.Windows.Media.Media3D;
using System.Threading;
using System.Threading.Tasks;
using FenroRen;
using FenroRen.ObjM.Extend;
using SolteVan.Windows;
using TelsaFen.Common;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.JsObj;
using SolteVan.Ctrl;

namespace IsFitVideo.Ctrls
{
    /// <summary>
    /// 预置位处理控件，主要用于实时视频窗口中。
    /// </summary>
    public partial class ListPresetUC : UserControl
    {
        /// <summary>
        /// 依附属性，提供绑定用
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register
               ("ControlType",
               typeof(string),
               typeof(ListPresetUC),
               new PropertyMetadata(""));

        /// <summary>
        /// 加载预置位是否成功事件的代理定义
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public delegate void LoadPresetCompletedHandler(object sender, LoadPresetCompletedArgs args);

        /// <summary>
        /// 向界面输出加载预置位是否成功事件
        /// </summary>
        public event LoadPresetCompletedHandler LoadPresetCompleted;

        /// <summary>
        /// 开始加载预置位 加载事件
        /// </summary>
        public event EventHandler BeginLoadPreset;

        /// <summary>
        /// 监视对象管理对象
        /// </summary>
        private ObjMonitoredVM objvm;

        /// <summary>
        /// DataGrid使用的控制类型（HKYS：去电话监工使用摄像头）
        /// </summary>
        public string ControlType
        {
            get { return (string)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ListPresetUC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="_objvm">视频实体</param>
        public void Init(ObjMonitoredVM _objvm)
        {
            this.objvm = _objvm;
            // Same rule as in the simple control: a template name containing "HKYS" gives "HKYS"
            // and anything else gives "normal".
            if (objvm.Model.Template.Name.Contains("HKYS"))
            {
                this.ControlType = "HKYS";
            }
            else
            {
                this.ControlType = "normal";
            }
            this.LoadPresets();
        }

        /// <summary>
        /// 加载预置位
        /// </summary>
        public void LoadPresets()
        {
            if (BeginLoadPreset != null)
            {
                BeginLoadPreset(this, new EventArgs());
            }

            dgPreset.ItemsSource = null;
            // Without an object from Init nothing is queried, the grid is left empty and
            // LoadPresetCompleted is not raised.
            if (this.objvm != null)
            {
                Task.Factory.StartNew(() =>
                {
                    string msg = string.Empty;
                    // Stays null when there is no stream measurement or the query assigns nothing,
                    // and null is then what the grid receives.
                    List<KeyValue> presets = null;
                    try
                    {
                        var mt = objvm.FirstStreamMete;
                        if (mt != null)
                        {
                            // The camera query runs on the worker task, so the UI thread is not
                            // held while it runs; results come back through the out parameter.
                            OnvifCameraCtrl.GetPreset(mt, out presets);
                        }
                        // A null or empty result sets msg to the localized no-preset text, which
                        // LoadPresetCompleted carries; a found list leaves msg empty.
                        if (presets == null || presets.Count == 0)
                        {
                            msg = TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey2512");
                        }
                    }
                    catch (Exception e1)
                    {
                        // On an exception the error box is shown, and the grid still gets null or
                        // the list already assigned, with msg empty.
                        MsgBox.Error( TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey2513"), e1);//预置位查询出错
                    }
                    // The grid and the completion event are touched only on the dispatcher thread
                    // that owns dgPreset.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        dgPreset.ItemsSource = presets;
                        if (LoadPresetCompleted != null)
                        {
                            LoadPresetCompleted(this, new LoadPresetCompletedArgs(msg));
                        }
                    }));
                });
            }
        }

        /// <summary>
        /// 刷新预置位事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetPreset_Click(object sender, RoutedEventArgs e)
        {
            LoadPresets();
        }

        /// <summary>
        /// 添加预置位置事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HKYSAddPreset_Click(object sender, RoutedEventArgs e)
        {
            if (objvm != null)
            {
                var meteInstance = objvm.FirstStreamMete;
                if (meteInstance != null)
                {
                    IsFitVideo.Windows.PresetWindow win = new IsFitVideo.Windows.PresetWindow();
                    bool? isok = win.ShowDialog();
                    if (isok == true && !string.IsNullOrEmpty(win.GetName()))
                    {
                        // A cancelled dialog or an empty name saves nothing; "0" is passed as the
                        // preset token.
                        OnvifCameraCtrl.SetPreset(meteInstance, "0", win.GetName());
                    }
                    // Waits 100 ms and then reloads; this also runs when the dialog was cancelled.
                    Thread.Sleep(100);
                    this.LoadPresets();
                }
            }
        }

        /// <summary>
        /// 通过预置位置切换为实时视频 切换视频流播放 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btChangeToPreset_Click(object sender, RoutedEventArgs e)
        {
            if (objvm != null)
            {
                var meteInstance = objvm.FirstStreamMete;
                if (meteInstance != null)
                {
                    // The target comes from the grid's selected row, not from the clicked button's
                    // DataContext; with no selection nothing is sent.
                    KeyValue selectItem = dgPreset.SelectedItem as KeyValue;
                    if (selectItem != null)
                    {
                        // The preset token string is passed unparsed.
                        OnvifCameraCtrl.GotoPrest(meteInstance, selectItem.value);
                    }
                }

            }
        }

        /// <summary>
        /// 设置预置位事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btSetPreset_Click(object sender, RoutedEventArgs e)
        {
            {
                Button bt = sender as Button;
                KeyValue kv = bt.DataContext as KeyValue;
                if (kv != null)
                {
                    string val = kv.value;
                    string name = kv.name;

                    if (objvm != null)
                    {
                        var meteInstance = objvm.FirstStreamMete;
                        // A row with an empty value is ignored, as is an object without a stream
                        // measurement.
                        if (meteInstance != null && !string.IsNullOrEmpty(val))
                        {
                            #region 预置位关联业务监视解除
                            //摄像头上配置的关联预置位
                            List<JsVideoRelation> vrs = ObjCfgManager.Instance.GetCameraRelation(meteInstance.Model.Obj.Id);
                            // A missing relation list is treated as empty, which makes the loop
                            // below fall through to adding a new relation.
                            if (vrs == null)
                            {
                                vrs = new List<JsVideoRelation>();
                            }

                            bool isAdd = true;
                            foreach (var vr in vrs)
                            {
                                // Every relation for this camera and preset value is renamed,
                                // given the stream measurement id and saved. For example, saving
                                // row "3" as "Gate" rewrites an existing camera/"3" entry instead
                                // of adding one. Model.Id must parse as an integer or int.Parse
                                // throws.
                                if (vr.cameraId == meteInstance.Model.Obj.Id && vr.preset == val)
                                {
                                    vr.preset = val;
                                    vr.name = name;
                                    vr.videoMeteId = int.Parse(meteInstance.Model.Id);
                                    //修改配置文件
                                    ObjCfgManager.Instance.UpdateCameraRelation(vr);

                                    isAdd = false;
                                }
                            }
                            // A new relation is written only when none matched; it carries the
                            // preset, name and camera id but no videoMeteId.
                            if (isAdd)
                            {
                                JsVideoRelation vrNew = new JsVideoRelation();
                                vrNew.preset = val;
                                vrNew.name = name;
                                vrNew.cameraId = meteInstance.Model.Obj.Id;

                                //修改配置文件
                                ObjCfgManager.Instance.UpdateCameraRelation(vrNew);
                            }
                            #endregion


                            // The camera is told to save the preset only after the relation config
                            // is written, and then the list is reloaded.
                            OnvifCameraCtrl.SetPreset(meteInstance, val, name);
                            this.LoadPresets();
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 设置与摄像头关联的测试点 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btSetMeteRelation_Click(object sender, RoutedEventArgs e)
        {
            Button bt = sender as Button;
            KeyValue kv = bt.DataContext as KeyValue;

            if (kv != null && objvm != null)
            {
                string val = kv.value;
                string name = kv.name;

                var meteInstanceV = objvm.FirstStreamMete;
                if (meteInstanceV != null && !string.IsNullOrEmpty(val))
                {
                    //更新云台的预置位关联
                    List<JsVideoRelation> vrDels = new List<JsVideoRelation>();

                    //摄像头上配置的关联预置位，包括设置过的和未设置过的测试点
                    List<JsVideoRelation> vrs = ObjCfgManager.Instance.GetCameraRelation(meteInstanceV.Model.Obj.Id);
                    if (vrs == null)
                    {
                        vrs = new List<JsVideoRelation>();
                    }

                    //查找出来某个预置位下面，已经设置过的关联测试点。
                    foreach (var cr in vrs)
                    {
                        // Collects the relations that already link this preset to a test point,
                        // meaning the same preset value and a non-blank objId; they become the
                        // dialog's current selection.
                        if (cr.preset == val && !string.IsNullOrEmpty(cr.preset) && !string.IsNullOrWhiteSpace(cr.objId))
                        {
                            vrDels.Add(cr);
                        }
                    }

                    //选择摄像头与测试点关联对话框
                    IsFitVideo.Windows.PresetMeteRelationWindow win = new IsFitVideo.Windows.PresetMeteRelationWindow(vrDels, new JsVideoRelation() { preset = val, name = name, videoMeteId = int.Parse(meteInstanceV.Model.Id), cameraId = meteInstanceV.Model.Obj.Id });
                    // Owned by the main window, so the modal dialog stays above it.
                    win.Owner = Application.Current.MainWindow;

                    //选中的关联测试点
                    bool? r = win.ShowDialog();
                    // Cancelling leaves the stored relations untouched and skips the reload.
                    if (r == true)
                    {
                        // vrDels is reused as the complete new list to save: first the dialog's
                        // selection for this preset, then the relations kept from the old list.
                        vrDels.Clear();

                        ObservableCollectionEx<JsVideoRelation> ocs = win.GetSelectRelation();
                        if (ocs != null)
                        {
                            foreach (var c1 in ocs)
                            {
                                vrDels.Add(c1);
                            }
                        }
                        foreach (var c2 in vrs)
                        {
                            // Keeps relations of other presets and those with an empty or blank
                            // objId, but drops any whose objId is null; this preset's linked
                            // entries drop out because the dialog selection replaces them.
                            // Example: with old entries A("2", objId "10"), B("5", "11"), C("2",
                            // null), val "2" and selection D, the saved list is D and B.
                            if (c2.preset != val || string.IsNullOrWhiteSpace(c2.objId))
                            {
                                //如果是摄像头启动的字段，则一定要保留，不能删除
                                if (c2.objId != null)
                                {
                                    vrDels.Add(c2);
                                }
                            }
                        }
                        foreach (var c3 in vrDels)
                        {
                            // Every saved relation gets seq 0 before writing.
                            c3.seq = 0;
                        }

                        //修改配置文件
                        ObjCfgManager.Instance.UpdateCameraRelation(int.Parse(meteInstanceV.Model.Obj.Id), vrDels);
                        // Runs after the save above has replaced this camera's relations with
                        // vrDels; that save needs the camera object id to parse as an integer.
                        ObjCfgManager.Instance.InitVideoRelation();

                        //需要发起通知的对象
                        foreach (var relation in vrs)
                        {
                            // Notifications go to the objects in the list read before the dialog,
                            // so test points linked before the change are told; relations without
                            // a non-blank objId are skipped.
                            if (relation != null && !string.IsNullOrWhiteSpace(relation.objId))
                            {
                                //获取全局中的测试点对象
                                ObjMonitoredVM crObjMVM = ObjCfgManager.Instance.FindWorthObj(relation.objId);
                                // A meteId of -1 marks a relation to the object itself, which gets
                                // the VideoRelations notification; any other meteId is looked up
                                // as a measurement on that object and notified when it is a
                                // MeteVM.
                                if (crObjMVM != null)
                                {
                                    //测试点对象上存在测试组
                                    if (relation.meteId == -1)
                                    {
                                        crObjMVM.Notify("VideoRelations");//对象基本属性修改
                                    }
                                    else
                                    {
                                        var meteInstanceMETE = crObjMVM.FindMete(relation.meteId.ToString()) as MeteVM;
                                        if (meteInstanceMETE != null)
                                        {
                                            meteInstanceMETE.Notify("VideoRelations");//测试点属性修改
                                        }
                                    }
                                }
                            }
                        }
                        // Reloads only after the config is saved and the notifications are sent.
                        this.LoadPresets();
                    }
                }

            }
        }
       
        /// <summary>
        /// 删除预置位
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HKYSDelPreset_Click(object sender, RoutedEventArgs e)
        {
            if (objvm != null)
            {
                var meteInstance = objvm.FirstStreamMete;
                if (meteInstance != null)
                {
                    Button bt = sender as Button;
                    KeyValue kv = bt.DataContext as KeyValue;
                    int presetId = -1;
                    // kv.value must be an integer; a non-numeric value shows the localized
                    // delete-failed message instead of calling the camera.
                    bool ok = int.TryParse(kv.value, out presetId);
                    if (ok) 
                    {
                        {
                            OnvifCameraCtrl.RemovePreset(meteInstance, presetId);
                        }
                    }
                    else
                    {
                        MessageBox.Show(TelsaFen.Common.IsFitLanguageService.GetString("LNG_DelectFailed"));
                    }
                    
                    // Waits 300 ms and then reloads in both branches.
                    Thread.Sleep(300);
                    this.LoadPresets();
                }
            }
        }
    }

    /// <summary>
    /// 加载预置位是否成功事件的事件定义
    /// </summary>
    public class LoadPresetCompletedArgs : EventArgs
    {
        /// <summary>
        /// 成功的消息
        /// </summary>
        public string Message { get; set; }
        
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="msg"></param>
        public LoadPresetCompletedArgs(string msg)
        {
            // Message is string.Empty after a successful load and the localized no-preset text
            // when nothing was found.
            this.Message = msg;
        }
    }
}
