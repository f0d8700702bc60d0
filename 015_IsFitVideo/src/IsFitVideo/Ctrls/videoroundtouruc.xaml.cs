/*
 * Edits and runs video tours: named tasks, each with a list of actions (object, mete, preset)
 * shown in a tree, a grid and a video panel. Picking a tree node or resetting builds a
 * VideoRoundTourVM, drops actions whose object can no longer be found, pushes any such pruning to
 * the server and binds the grid. Starting a tour arms a DispatcherTimer. On each tick it plays the
 * next Mode actions in rotation, then re-arms itself for KeepTime seconds; if the list fits the
 * layout, everything is played once and the timer is not re-armed. Add, edit and delete open
 * dialogs, change the task model and send the change through VideoRoundTourManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using TelsaFen;
using FenroRen.ObjM.Extend;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using FenroRen.Template.Model;
using SolteVan.Windows;
using IsFitVideo.ObjM.VM;
using IsFitVideo.ObjM.Model;
using IsFitVideo.ObjM.JsObj;
using IsFitVideo.Windows;
using IsFitVideo.ObjM.Manager;
using FenroRen.ObjM.Manager;
using GenLibrary.GenControls;
using GARNOVIA.Common;


namespace IsFitVideo.Ctrls
{
    /// <summary>
    /// VideoRoundTourUC.xaml 的交互逻辑
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]  //不允许设计器初始化
    public partial class VideoRoundTourUC : UserControl
    {
        //计时器
        DispatcherTimer _timer = new DispatcherTimer();

        /// <summary>
        /// Gate for the timer: ticks return at once unless TimerStart has set this, and TimerStop
        /// clears it.
        /// </summary>
        private bool currentState = false;//记录视频布局状态

        private bool CurrentState
        {
            get { return currentState; }
            set
            {
                currentState = value;
            }
        }

        /// <summary>
        /// Rotation cursor carried across ticks and taken modulo the action count, so it only grows
        /// until TimerStart resets it to 0.
        /// </summary>
        private int CurrentSerNumber = 0;//记录当前播放的顺序
        private string currentVideoObjId = "";//记录当前播放的视频
        private string currentVideoMeteId = "";//记录当前播放的视频
        
        VideoChannel IxvaLinChannel;

        /// <summary>
        /// Read fresh from the view's DataContext on every access; it is null when no task is
        /// selected or after a delete.
        /// </summary>
        private VideoRoundTourVM dataVM
        {
            get
            {
                return VideoRoundTourView.DataContext as VideoRoundTourVM;
            }
        }

        /// <summary>
        /// Scratch list filled by GetAllLeafNode for btAdd_Click; it is cleared before each fill
        /// because that method only appends.
        /// </summary>
        private List<VideoNodeVM> listVideoLeafNode = new List<VideoNodeVM>();

        public VideoRoundTourUC()
        {
            InitializeComponent();

            // ReSet ends in RefreshTour → TimerStop, which already uses _timer, so the field
            // initializer has to have created it before this call.
            ReSet();

            _timer.Interval = new TimeSpan(0, 0, 1);

            _timer.Tick += new EventHandler(timer_Elapsed);
        }

        //计时器接收函数
        void timer_Elapsed(object sender, EventArgs e)
        {
            //自动轮巡设置
            if (!CurrentState)
            {
                return;
            }
            //关闭定时器
            _timer.Stop();

            // The timer is stopped and playback cleared first, so a slow tick cannot overlap the
            // next one and old streams do not stay on screen.
            ctrlVideo.StopPlay();
            Task task;
            if (dataVM != null &&
                dataVM.Model.ListAction != null &&
                dataVM.Model.ListAction.Count > 0)
            {
                // The view model is captured now, so the queued work uses the task that was
                // current at tick time even if the selection changes before it runs.
                VideoRoundTourVM datavm = dataVM;
                task = new Task(() =>
                {
                    // The task only posts this block back to the dispatcher at Send priority, so
                    // all layout and playback work runs on the UI thread.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Send,
                    (Action)(() =>
                    {
                        if (ctrlVideo.CurrentLayOut != (VideoDivEnum)datavm.Model.Mode)
                        {
                            ctrlVideo.ChangVideoLayout((VideoDivEnum)datavm.Model.Mode);
                        }

                        foreach (TourAction item in datavm.Model.ListAction)
                        {
                            item.RunState = false;
                        }

                        // Rotation case. Example: Mode 4 and 6 actions play indices 0–3 on the
                        // first tick, then 4, 5, 0, 1, wrapping through the modulo above.
                        if (datavm.Model.Mode < datavm.Model.ListAction.Count)
                        {
                            for (int i = 0; i < datavm.Model.Mode; i++)
                            {
                                int curr = CurrentSerNumber % datavm.Model.ListAction.Count;
                                TourAction item = datavm.Model.ListAction[curr];
                                RunVideo(item.ObjId, item.MeteId, item.PreSet);
                                item.RunState = true;
                                CurrentSerNumber++;
                            }

                            // The first tick comes after 1 second (see TimerStart); later ticks
                            // follow KeepTime seconds, where zero or a negative value would fail
                            // when the TimeSpan is built.
                            _timer.Interval = new TimeSpan(0, 0, datavm.Model.KeepTime);
                            _timer.Start();
                        }
                        else
                        {
                            // When every action fits the layout, each is played once and the timer
                            // is not restarted, so the view stays fixed until the tour is stopped.
                            foreach (TourAction item in datavm.Model.ListAction)
                            {
                                RunVideo(item.ObjId, item.MeteId, item.PreSet);
                                item.RunState = true;
                            }
                        }
                    }));
                });
                task.Start();
            }
        }

        //添加
        private void btAdd_Click(object sender, RoutedEventArgs e)
        {
            VideoRoundTourVM datavm = VideoRoundTourView.DataContext as VideoRoundTourVM;

            VideoRoundTourSelectedWindow wnd = new VideoRoundTourSelectedWindow();
            CollectionVMBase<VideoNodeVM> videoNodeVMs = wnd.GetItemsSource() as CollectionVMBase<VideoNodeVM>;
            // The leaf list is rebuilt from the dialog's tree each time, because the checked state
            // read after the dialog comes from these node objects.
            listVideoLeafNode.Clear();
            if (videoNodeVMs != null && videoNodeVMs.Count > 0)
                GetAllLeafNode(videoNodeVMs);
            if (listVideoLeafNode.Count > 0 &&
                datavm != null && datavm.Model != null && datavm.Model.ListAction != null && datavm.Model.ListAction.Count > 0)
            {
                foreach (TourAction item in datavm.Model.ListAction)
                {
                    foreach (VideoNodeVM item1 in listVideoLeafNode)
                    {
                        // Pre-checks leaves that match an existing action: a leaf without a preset
                        // matches on ObjId alone, and a leaf with a preset needs the preset to
                        // match as well.
                        if (item1.Model.ObjId == item.ObjId && string.IsNullOrEmpty(item1.Model.PreSet))
                            item1.Model.IsChecked = true;
                        else if (item1.Model.ObjId == item.ObjId && item1.Model.PreSet == item.PreSet)
                            item1.Model.IsChecked = true;
                    }
                }
            }
            wnd.SetItemsSource();
            wnd.Owner = Application.Current.MainWindow;

            if (wnd.ShowDialog() == true)
            {
                // The null check comes only after the dialog, so with no task selected the user
                // can pick nodes but gets a warning and nothing is saved.
                if (datavm == null)
                {
                    SolteVan.Windows.MsgBox.Warning(Application.Current.TryFindResource("LNG_PleaseSelectRounds").ToString());
                    return;
                }

                if (datavm.Model.ListAction == null)
                    datavm.Model.ListAction = new List<TourAction>();
                // The list is replaced rather than merged, so unchecked nodes drop out and the
                // order follows the leaf order in the tree.
                datavm.Model.ListAction.Clear();

                foreach (VideoNodeVM item in listVideoLeafNode)
                {
                    if (item.Model.IsChecked)
                    {
                        TourAction taction = new TourAction();
                        taction.KeepTime = datavm.Model.KeepTime;
                        taction.ObjId = item.Model.ObjId;
                        taction.MeteId = item.Model.MeteId;
                        taction.PreSet = item.Model.PreSet;
                        taction.PreSetName = item.Model.PreSetName;
                        taction.ObjName = item.Model.Name;
                        taction.MeteName = item.Model.MeteName;
                        // SerNm is 1-based and is taken from the count before Add: 1, 2, 3, and so
                        // on.
                        taction.SerNm = datavm.Model.ListAction.Count + 1;
                        datavm.Model.ListAction.Add(taction);
                    }
                }

                myDataGrid.ItemsSource = datavm.actions;

                // The whole model is sent to the server after the local list is rebuilt; the grid
                // is rebound first from datavm.actions.
                VideoRoundTourManager.Instance.EditVideoRoundTourRuleSvr(datavm.Model);
            }
        }

        //轮巡开始
        private void StartTour_Click(object sender, RoutedEventArgs e)
        {
            if (dataVM != null && dataVM.Model.ListAction != null && dataVM.Model.ListAction.Count > 0)
                TimerStart();
            else
                SolteVan.Windows.MsgBox.Information("请编辑轮巡任务!");
        }

        //轮巡停止
        private void StopTour_Click(object sender, RoutedEventArgs e)
        {
            TimerStop();
            ctrlVideo.StopPlay();
        }

        //添加视频主节点类
        private void addItem_Click(object sender, RoutedEventArgs e)
        {
            VideoRoundTourNameWindow wnd = new VideoRoundTourNameWindow();
            JsVideoRoundTour jsVideoRoundTour = new JsVideoRoundTour();
            // A new task starts with a placeholder name that the user edits in the dialog; tree,
            // server and view are updated only if the dialog returns true.
            jsVideoRoundTour.Name = "new Task";

            wnd.DataContext = jsVideoRoundTour;
            wnd.Owner = Application.Current.MainWindow;

            if (wnd.ShowDialog() == true)
            {
                VideoRoundTourTree tree = new VideoRoundTourTree();
                tree.objPE = jsVideoRoundTour;
                tree.nodeType = NODE_TYPE.Object;

                // New tasks are always attached under the first root of the manager's tree.
                VideoRoundTourManager.Instance.VideoRoundTourTrees[0].Children.Add(tree);
                VideoRoundTourManager.Instance.AddVideoRoundTourRuleSvr(jsVideoRoundTour); //添加规则到服务器上去

                VideoRoundTourView.DataContext = new VideoRoundTourVM(tree.objPE);
                // Binding the new task and calling RefreshTour stops any running tour before the
                // empty grid is shown.
                RefreshTour();
            }
        }

        //编辑视频轮巡
        private void Edit_Click(object sender, RoutedEventArgs e)
        {
            VideoRoundTourTree selectTree = alarmViewTree.SelectedItem as VideoRoundTourTree;
            if (selectTree != null && selectTree.objPE != null)
            {
                VideoRoundTourNameWindow wnd = new VideoRoundTourNameWindow();
                // The dialog edits a copy, so cancelling leaves the tree node unchanged;
                // currentName carries the name the task had before the edit.
                JsVideoRoundTour jsVideoRoundTour = new JsVideoRoundTour();
                jsVideoRoundTour.Name = selectTree.objPE.Name;
                jsVideoRoundTour.Mode = selectTree.objPE.Mode;

                jsVideoRoundTour.KeepTime = selectTree.objPE.KeepTime;
                jsVideoRoundTour.currentName = selectTree.objPE.Name;
                wnd.DataContext = jsVideoRoundTour;
                wnd.Owner = Application.Current.MainWindow;
                if (wnd.ShowDialog() == true)
                {
                    selectTree.objPE.Name = jsVideoRoundTour.Name;
                    selectTree.objPE.Mode = jsVideoRoundTour.Mode;
                    selectTree.objPE.KeepTime = jsVideoRoundTour.KeepTime;
                    if (selectTree.objPE.ListAction != null && selectTree.objPE.ListAction.Count > 0)
                    {
                        foreach (TourAction ta in selectTree.objPE.ListAction)
                        {
                            // Each action's KeepTime is overwritten so it stays equal to the
                            // task's new KeepTime, matching what btAdd_Click stamps on new
                            // actions.
                            ta.KeepTime = selectTree.objPE.KeepTime;
                        }
                    }
                    VideoRoundTourView.DataContext = new VideoRoundTourVM(selectTree.objPE);
                    VideoRoundTourManager.Instance.EditVideoRoundTourRuleSvr(selectTree.objPE); //更新
                }
            }
        }

        //删除
        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            VideoRoundTourTree selectTree = alarmViewTree.SelectedItem as VideoRoundTourTree;
            // The manager's delete is called only after the running and confirmation checks below.
            if (selectTree != null && selectTree.objPE != null)
            {
                if (selectTree.objPE.ListAction != null)
                {
                    // An action with RunState set means a tour over this task is running;
                    // TimerStop clears these flags, so stopping first allows the delete.
                    TourAction item = selectTree.objPE.ListAction.Where(x => x.RunState).FirstOrDefault();
                    if (item != null)
                    {
                        SolteVan.Windows.MsgBox.Information(TelsaFen.Common.IsFitLanguageService.GetString("LNG_PleaseStopTour"));
                        return;
                    }
                }
                VideoRoundTourVM datavm = VideoRoundTourView.DataContext as VideoRoundTourVM;
                if (datavm != null)
                {
                    var result = SolteVan.Windows.MsgBox.Question(TelsaFen.Common.IsFitLanguageService.GetString("LNG_ConfirmDeleteM"));
                    if (result == MessageBoxResult.Yes && VideoRoundTourManager.Instance.DeleteVideoRoundTour(selectTree.objPE))
                    {
                        // Local state is cleared only after the manager reports the delete
                        // succeeded; if it fails, the tree and grid are left as they were.
                        datavm.actions.Clear();
                        myDataGrid.ItemsSource = null;
                        if (selectTree.objPE.ListAction != null)
                        {
                            selectTree.objPE.ListAction.Clear();
                        }
                        VideoRoundTourManager.Instance.VideoRoundTourTrees[0].Children.Remove(selectTree);
                        VideoRoundTourView.DataContext = null;
                        ctrlVideo.StopPlay();
                    }
                }
            }
        }

        //刷新
        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            ReSet();
        }

        //播放
        public void VideoRoundTourUC_Unloaded()
        {
            TimerStop();
            ctrlVideo.StopPlay();
        }

        //播放 视频
        private void RunVideo(string objid, string meteid, string preset)
        {
            // An empty or whitespace id plays nothing; ids that do not resolve are skipped without
            // error, and the last ids are still recorded either way.
            if (!string.IsNullOrWhiteSpace(objid))
            {
                ObjMonitoredVM objVM = ObjCfgManager.Instance.FindWorthObj(objid);
                if (objVM != null)
                    ctrlVideo.PlayVideoChart(objVM);
            }
            currentVideoObjId = objid;
            currentVideoMeteId = meteid;
        }

        //寻找对象录象仪表
        private MeteInstance FindVideoMete(ObjMonitoredVM objVM)
        {
            if (objVM != null && objVM.MetesView != null)
            {
                foreach (var mete in objVM.MetesView)
                {
                    // Returns the first mete with STREAM transport and, failing that, searches the
                    // children depth first.
                    if (mete != null && mete.Model.MeteTemplate.TransType == TRANSTYPE.STREAM) return mete.Model;

                    if (objVM.Children.Count > 0)
                    {
                        foreach (var child in objVM.Children)
                        {
                            var childMete = FindVideoMete(child);
                            if (childMete != null) return childMete;
                        }
                    }
                }
            }
            return null;
        }

        //TreeView获取所有节点树种的叶子节点
        private void GetAllLeafNode(CollectionVMBase<VideoNodeVM> videoNodes)
        {
            foreach (VideoNodeVM item in videoNodes)
            {
                // A node with no children counts as a leaf and is appended; branches are walked
                // depth first, so the list follows the tree's display order.
                if (item.Children.Count <= 0)
                    listVideoLeafNode.Add(item);
                else
                    GetAllLeafNode(item.Children);
            }
        }

        /// <summary>
        /// Depth-first search that checks at most one node per call and returns true as soon as it
        /// does. A node with the same ObjId and no preset matches whatever preset the action has.
        /// </summary>
        private bool SetNodeCheck(CollectionVMBase<VideoNodeVM> videoNodes, TourAction ta)
        {
            foreach (VideoNodeVM item in videoNodes)
            {
                if (item.Model.ObjId == ta.ObjId)
                {
                    if (string.IsNullOrEmpty(item.Model.PreSet))
                    {
                        item.Model.IsChecked = true;
                        return true;
                    }
                    else if (item.Model.PreSet == ta.PreSet)
                    {
                        item.Model.IsChecked = true;
                        return true;
                    }
                }
                if (item.Children.Count > 0)
                {
                    bool flag = SetNodeCheck(item.Children, ta);
                    if (flag)
                        return true;
                }
            }
            return false;
        }

        //开启轮巡
        public void TimerStart()
        {
            // Resetting the cursor and ids makes each start begin at the first action; the
            // 1-second interval makes the first tick come almost at once.
            CurrentSerNumber = 0;
            currentVideoObjId = "";
            currentVideoMeteId = "";
            _timer.Stop();
            CurrentState = true;
            _timer.Interval = new TimeSpan(0, 0, 1);
            _timer.Start();
            // Add and Start stay disabled while the tour runs, so the action list cannot be
            // rebuilt under the rotation.
            btAdd.IsEnabled = false;
            StartTour.IsEnabled = false;
            StopTour.IsEnabled = true;
        }

        //停止轮巡
        public void TimerStop()
        {
            ctrlVideo.StopPlay();
            CurrentState = false;
            _timer.Stop();
            btAdd.IsEnabled = true;
            StartTour.IsEnabled = true;
            StopTour.IsEnabled = false;
            // Clearing RunState on every action is what lets Delete_Click go ahead after a stop.
            VideoRoundTourVM datavm = dataVM;
            if (datavm != null && datavm.Model != null && datavm.Model.ListAction != null)
            {
                foreach (var item in datavm.Model.ListAction)
                {
                    item.RunState = false;
                }
            }
        }
        public void ReSet()
        {
            // The view goes back to a single-pane layout; a tick sets the task's own layout again
            // when it starts.
            ctrlVideo.ChangVideoLayout(VideoDivEnum.VideoDiv1);

            VideoRoundTourManager.Instance.Init();
            if (VideoRoundTourManager.Instance.VideoRoundTourTrees != null && VideoRoundTourManager.Instance.VideoRoundTourTrees.Count > 0
                    && VideoRoundTourManager.Instance.VideoRoundTourTrees[0].Children != null && VideoRoundTourManager.Instance.VideoRoundTourTrees[0].Children.Count > 0)
            {
                // After a reset the first task under the first root is always the one selected and
                // shown.
                var json= VideoRoundTourManager.Instance.VideoRoundTourTrees[0].Children.FirstOrDefault();
                VideoRoundTourVM vm = new VideoRoundTourVM(json.objPE);

                if (vm.Model.ListAction != null && vm.Model.ListAction.Count > 0)
                {
                    bool isNeedUpdateService = false;
                    // The loop runs backwards so that removing an entry does not shift the indices
                    // still to be visited.
                    for (int i = vm.Model.ListAction.Count - 1; i >= 0;i-- )
                    {
                        ObjMonitoredVM obj = ObjCfgManager.Instance.FindWorthObj(vm.Model.ListAction[i].ObjId);
                        if (obj == null)
                        {
                            vm.Model.ListAction.Remove(vm.Model.ListAction[i]);
                            isNeedUpdateService = true;
                        }
                    }
                    // The server is updated only when at least one action was dropped, so a plain
                    // reset does not write anything.
                    if (isNeedUpdateService)
                    {
                        VideoRoundTourManager.Instance.EditVideoRoundTourRuleSvr(vm.Model);
                    }
                }

                this.VideoRoundTourView.DataContext = vm;

            }

            // Runs even when there is no task, so a reset always stops any running tour.
            RefreshTour();
        }

        public void RefreshTour()
        {
            // Any tour in progress stops whenever the grid is rebound; with no bound task the grid
            // keeps its old source.
            TimerStop();
            VideoRoundTourVM datavm = VideoRoundTourView.DataContext as VideoRoundTourVM;
            if (datavm != null)
                myDataGrid.ItemsSource = datavm.actions;
        }

        //点击选中项事件
        private void alarmViewTree_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

            VideoRoundTourTree selectTree = alarmViewTree.SelectedItem as VideoRoundTourTree;
            // Only Object nodes load a task; selecting other node types leaves the current view
            // and any running tour as they are.
            if (selectTree != null && selectTree.nodeType == NODE_TYPE.Object)
            {

                VideoRoundTourVM vm = new VideoRoundTourVM(selectTree.objPE);
                if (vm.Model.ListAction != null && vm.Model.ListAction.Count > 0)
                {
                    bool isNeedUpdateService = false;
                    // Same backward pruning and conditional server update as in ReSet, applied to
                    // the newly selected task.
                    for (int i = vm.Model.ListAction.Count - 1; i >= 0; i--)
                    {
                        ObjMonitoredVM obj = ObjCfgManager.Instance.FindWorthObj(vm.Model.ListAction[i].ObjId);
                        if (obj == null)
                        {
                            vm.Model.ListAction.Remove(vm.Model.ListAction[i]);
                            isNeedUpdateService = true;
                        }
                    }
                    if (isNeedUpdateService)
                    {
                        VideoRoundTourManager.Instance.EditVideoRoundTourRuleSvr(vm.Model);
                    }
                }

                this.VideoRoundTourView.DataContext = vm;

                RefreshTour();
            }
        }
    }
}
