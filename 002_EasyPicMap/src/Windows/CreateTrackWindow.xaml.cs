/*
 * Window that replays a face's movement track on a map in a loop. The constructor builds the
 * helper view model from the filter devices and selected images, hides the map's edit panel, tree
 * and splitter, and starts playback. Track points come from FaceSearchManager keyed by integer. A
 * repeating timer draws one segment per tick between consecutive points and clears the track when
 * a new round begins, so one round takes about five seconds however many points there are.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Timers;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using SolteVan.Ctrl;

using FenroRen.ObjM.VM;

using EasyPicMap.Model;
using EasyPicMap.Manager;

namespace EasyPicMap.Windows
{
    /// <summary>
    /// CreateTrackWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CreateTrackWindow
    {
        private System.Timers.Timer timer;
        private TrackWindowHelper TrackW;//轨迹窗体视图模型
        private ObservableCollection<ObjMonitoredVM> _FilterListDevice
            = new ObservableCollection<ObjMonitoredVM>();
        private List<FaceImageFileInfo> _FilterListImage
            = new List<FaceImageFileInfo>();
        /// <summary>
        /// Key of the segment's end point. It cycles from 1 up to the point count minus one, and
        /// the start point is always the entry before it.
        /// </summary>
        private int i = 1;//DrawPanel字典键值

        #region 视图对象

        public ObservableCollection<ObjMonitoredVM> FilterListDevice
        {
            get
            {
                return _FilterListDevice;
            }
            set
            {
                _FilterListDevice = value;
            }
        }
        public List<FaceImageFileInfo> FilterListImage
        {
            get
            {
                return _FilterListImage;
            }
            set
            {
                _FilterListImage = value;
            }
        }

        #endregion

        private Dictionary<int, DrawPanel> pointDict
            = new Dictionary<int, DrawPanel>();
        /// <summary>
        /// Total time in milliseconds for one full round of the track.
        /// </summary>
        private static float CreateTrackTotalTime = 5000;
        private float TracktimeInterval =200;
        public CreateTrackWindow()
        {
            InitializeComponent();
        }
        public CreateTrackWindow(ObservableCollection<ObjMonitoredVM> FilterListDevice, List<FaceImageFileInfo> FilterListImage)
        {
            InitializeComponent();
            this.FilterListDevice = FilterListDevice;
            this.FilterListImage = FilterListImage;
            TrackW = new TrackWindowHelper(FilterListDevice, FilterListImage);
            this.TrackW.AIMapFaceCtrl.EditPanelAI.Visibility = Visibility.Hidden;
            this.TrackW.AIMapFaceCtrl.EditmapTreeCtrl.Visibility = Visibility.Hidden;
            this.TrackW.AIMapFaceCtrl.GridSplitterCtrl.Visibility = Visibility.Hidden;
            this.DataContext = TrackW;

            this.CreateTrackController();
            

        }
        /// <summary>
        /// 生成轨迹播放控制
        /// </summary>
        public void CreateTrackController()
        {
            this.GeneratePointList();
            // With no points no timer is created and nothing is drawn. For example, 25 points give
            // 5000 / 25 = 200 ms per tick.
            if (pointDict.Count > 0)
            {
                this.TracktimeInterval = CreateTrackTotalTime / pointDict.Count;
                timer = new System.Timers.Timer(TracktimeInterval);
                timer.Elapsed += new ElapsedEventHandler(TimerOutEvent);
                timer.AutoReset = true;
                timer.Enabled = true;
            }
        }
        public void TimerOutEvent(object sender, ElapsedEventArgs e)
        {
            // Set again on every tick so the timer keeps repeating.
            timer.AutoReset = true;
            timer.Enabled = true;
            if (pointDict.Count > 0)
            {
                DrawPanel TrackLastPanel = new DrawPanel();
                DrawPanel TrackNextPanel = new DrawPanel();

                // At the start of a round, clear the previous drawing and pause briefly before
                // drawing the first segment.
                if (i == 1)
                {
                    TrackW.AIMapFaceCtrl.ClearTrack();
                    Thread.Sleep(200);
                }

                // A single point is drawn as a segment from the point at key 0 to itself.
                if (pointDict.Count < 2)
                {
                    TrackLastPanel = pointDict[i - 1];
                    TrackNextPanel = TrackLastPanel;
                }
                else
                {
                    TrackLastPanel = pointDict[i - 1];
                    TrackNextPanel = pointDict[i];
                }

                TrackW.AIMapFaceCtrl.CreateTrack(i, pointDict.Count, TrackLastPanel, TrackNextPanel);

                // Wrap: with 4 points i runs 1, 2, 3. At 3 it is reset to 0 and the increment
                // makes it 1, so the next tick clears and starts again. With 1 point i stays at 1.
                if (i >= pointDict.Count - 1)
                {
                    i = 0;
                }
                i++;
            }
        }

        /// <summary>
        /// 将轨迹中的坐标缓存，方便轨迹检索
        /// </summary>
        public void GeneratePointList()
        {
            // Replaces the dictionary as a whole; CreateTrackController derives the timer interval
            // from its count, so this must run first.
            this.pointDict = FaceSearchManager.Instance.CreateFilterTrackPoint(this.FilterListDevice, this.FilterListImage);
          
        }
    }
}
