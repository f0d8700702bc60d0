/*
 * Shows a fixed list of numbered presets for one monitored video object in a simplified grid, and
 * sends goto, set and clear preset commands for a chosen row through LocalPlayManager using the
 * device handle. Init stores the object, picks ControlType from its template name and fills the
 * grid. LoadPresets builds the rows on a worker task and hands them back to the UI thread, raising
 * BeginLoadPreset before and LoadPresetCompleted after. The row buttons read their preset number
 * from the row's KeyValue. The add button saves a named preset through OnvifCameraCtrl and then
 * reloads. The command handlers send nothing while objvm is null, so Init must run first.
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
    /// 简单模式预置位处理控件，主要MainWindow显示使用。
    /// 完全包含实时视频预置位的功能，但是界面要求更简洁易用
    /// </summary>
    public partial class EasyListPresetUC : UserControl
    {
        /// <summary>
        /// 依附属性，提供绑定用
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register
               ("ControlType",
               typeof(string),
               typeof(EasyListPresetUC),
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
        ObjMonitoredVM objvm;
       
        /// <summary>
        /// DataGrid使用的控制类型（HKYS：去电话监工使用摄像头）
        /// </summary>
        public string ControlType
        {
            // The value lives in the dependency property registered under the name "ControlType",
            // so bindings and code read and write the same value.
            get { return (string)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public EasyListPresetUC()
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
            // A template name containing "HKYS" anywhere gives "HKYS" and every other name gives
            // "normal"; a null object, model, template or name throws here.
            if (objvm.Model.Template.Name.Contains("HKYS"))
            {
                this.ControlType = "HKYS";
            }
            else
            {
                this.ControlType = "normal";
            }
            // Init loads straight away, so callers need not call LoadPresets afterwards.
            this.LoadPresets();
        }

        /// <summary>
        /// 清除数据
        /// </summary>
        public void Clear()
        {
            // Only the grid is emptied; the stored object is kept, so a later LoadPresets or
            // refresh fills the grid again.
            this.dgPreset.ItemsSource = null;
        }
        
        /// <summary>
        /// 加载预置位
        /// </summary>
        public void LoadPresets() 
        {
            // Raised synchronously on the calling thread before the grid is emptied and before any
            // work starts.
            if (BeginLoadPreset != null)
            {
                BeginLoadPreset(this, new EventArgs());
            }
            dgPreset.ItemsSource = null;
            // Without an object from Init the grid stays empty and LoadPresetCompleted is not
            // raised.
            if (this.objvm != null)
            {
                Task.Factory.StartNew(() =>
                {
                    string msg = string.Empty;
                    List<KeyValue> presets = new List<KeyValue>();
                    try 
                    {
                        // Rows are generated here, not read from the device: i runs from 1 to 255,
                        // so i = 7 yields display name "预置位7" with value "7", the string later
                        // parsed as the preset number.
                        for (int i = 1; i < 256; i++)
                        {
                            KeyValue kv = new KeyValue("预置位" + i, i.ToString());
                            presets.Add(kv);
                        }

                        if (presets == null ||presets.Count == 0)
                        {
                            msg = TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey2512");
                        }
                    }
                    catch (Exception e1)
                    {
                        // After an error is shown, the grid still receives whatever rows were
                        // built before the exception, and msg stays empty.
                        MsgBox.Error(TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey2513"), e1);//预置位查询出错
                    }
                    // dgPreset belongs to the UI thread, so the grid update and the completion
                    // event are queued to the dispatcher instead of running on the worker task;
                    // listeners therefore get LoadPresetCompleted on the UI thread.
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
                // The save needs the first stream measurement; without one, no dialog is shown and
                // no reload happens.
                var meteInstance = objvm.FirstStreamMete;
                if (meteInstance != null)
                {
                    IsFitVideo.Windows.PresetWindow win = new IsFitVideo.Windows.PresetWindow();
                    bool? isok = win.ShowDialog();
                    if (isok == true && !string.IsNullOrEmpty(win.GetName()))
                    {
                        // Passes "0" as the preset token together with the entered name; a
                        // cancelled dialog or an empty name saves nothing.
                        OnvifCameraCtrl.SetPreset(meteInstance, "0", win.GetName());
                    }
                    // Waits 100 ms on the UI thread and then reloads, whether or not a preset was
                    // saved.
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
            Button bt = sender as Button;
            KeyValue kv = bt.DataContext as KeyValue;
            if (objvm != null && kv != null)
            {
                int presetId = -1;
                // A non-numeric value leaves ok false, and no command is sent.
                bool ok = int.TryParse(kv.value, out presetId);
               
                // Commands go only to devices with a positive handle; a handle of zero or less
                // means nothing is sent.
                if (objvm.Model.DevHandle > 0)
                {
                    if (ok)
                    {
                        // mapSDK_channel must be an integer string or int.Parse throws; negative
                        // values map to channel 0, so "-1" gives 0 while "3" stays 3.
                        int channelValue = int.Parse(objvm.Model.mapSDK_channel);
                        int iC = channelValue > 0 ? channelValue : 0;
                        // presetId comes from a successful parse, so row "12" sends GOTO_PRESET
                        // with preset 12.
                        LocalPlayManager.Instance.PTZPreset(objvm.Model.DevHandle, iC, DEVICE_PRESETCOMMAND.GOTO_PRESET, (uint)presetId);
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
            Button bt = sender as Button;
            KeyValue kv = bt.DataContext as KeyValue;
            if (kv != null)
            {
                int presetId = -1;
                bool ok = int.TryParse(kv.value, out presetId);
                if (objvm != null)
                {
                    if (ok)
                    {
                        {
                            if (objvm.Model.DevHandle > 0)
                            {
                                int channelValue = int.Parse(objvm.Model.mapSDK_channel);
                                int iC = channelValue > 0 ? channelValue : 0;
                                // Uses the same handle and channel rules as the goto handler, but
                                // sends SET_PRESET for the row's number.
                                LocalPlayManager.Instance.PTZPreset(objvm.Model.DevHandle, iC, DEVICE_PRESETCOMMAND.SET_PRESET, (uint)presetId);
                            }
                        }
                    }
                }

            }
        }
        /// <summary>
        /// 删除预置位事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DelPreset_Click(object sender, RoutedEventArgs e)
        {
            Button bt = sender as Button;
            KeyValue kv = bt.DataContext as KeyValue;

            int presetId = -1;
            bool ok = int.TryParse(kv.value, out presetId);
            if (objvm != null)
            {
                if (ok)
                {
                    if (objvm.Model.DevHandle > 0)
                    {
                        int channelValue = int.Parse(objvm.Model.mapSDK_channel);
                        int iC = channelValue > 0 ? channelValue : 0;
                        // The confirmation is asked only after the object, number and handle
                        // checks pass; any answer but Yes sends nothing.
                        if (MsgBox.Question("确认要删除预置位?") == MessageBoxResult.Yes)
                        { 
                            // No reload follows, since the generated rows would be identical
                            // anyway.
                            LocalPlayManager.Instance.PTZPreset(objvm.Model.DevHandle, iC, DEVICE_PRESETCOMMAND.CLE_PRESET, (uint)presetId);
                           
                        }
                    }
                }
            }
        }
       
    }
}
