/*
 * Lets the user search locally stored MP4 recordings by station name, recording type and time
 * range, then play, export or delete the checked results. Init fills in default conditions and
 * hooks a query to Loaded. DoQueryVideos reads the conditions on the UI thread and runs QueryVideo
 * on a background task, which scans the folders, filters by file name, sorts, and hands the list
 * back to the UI thread through the Dispatcher. The resulting collection is kept in obsVideos and
 * is also the list's ItemsSource, so removing entries from it updates the list. Export and delete
 * act on items whose IsCheck is set, running inside a ProgressBox worker.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using FenroRen.ObjM.VM;
using TelsaFen.Common;
using SolteVan.Windows;
using GARNOVIA.Common;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Threading;
using Vlc.DotNet.Core.Interops.Signatures;
using SolteVan.Helper;
using System.Windows.Media;
using System.Threading;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// VideoFileQueryCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class VideoFileQueryCtrl : UserControl
    {
        /// <summary>
        /// Holds the collection last produced by QueryVideo. It is null until a query finishes, and
        /// btnDelete removes rows from it directly.
        /// </summary>
        ObservableCollection<VideoFileInfo> obsVideos;
        public VideoFileQueryCtrl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 按对象所属站点初始化查询条件（最近7天）
        /// </summary>
        /// <param name="objVM"></param>
        public void Init(ObjMonitoredVM objVM)
        {
            // The default window runs from seven days ago to now. The station name comes from the
            // monitored object's parent when there is one; otherwise the text box keeps its
            // current value.
            dpBeginTime.SelectTime = DateTime.Now.AddDays(-7);
            dpEndTime.SelectTime = DateTime.Now;
            if (objVM != null && null != objVM.Model.Parent)
            {
                txtStationName.Text = objVM.Model.Parent.Name;
            }
            // The first query runs when the control is loaded rather than inside Init, after the
            // default conditions above have been set.
            this.Loaded += (sender, e) =>
                {
                    //加载时请求视频列表
                    DoQueryVideos();
                };

        }

        private void chkSelectAll_Click(object sender, RoutedEventArgs e)
        {
            // Applies the header box's state to every row in the current ItemsSource. Because
            // IsCheck raises PropertyChanged, each row's bound check box follows without
            // rebinding.
            bool flag = chkSelectAll.IsChecked.Value;
            ObservableCollection<VideoFileInfo> lstVideos = this.lstVideos.ItemsSource as ObservableCollection<VideoFileInfo>;
            if (lstVideos != null && lstVideos.Count > 0)
            {
                foreach (var item in lstVideos)
                {
                    item.IsCheck = flag;
                }
            }
        }
        /// <summary>
        /// 多选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                var video = checkBox.DataContext as VideoFileInfo;
                var lstVideo = this.lstVideos.ItemsSource as ObservableCollection<VideoFileInfo>;
                if (video != null && lstVideo != null)
                {
                    //选中，只有选中的控件样式才会变
                    int index = lstVideo.IndexOf(video);
                    // IndexOf returns -1 when the row is not in the collection, and in that case
                    // the selection is left alone.
                    if (index >= 0)
                    {
                        this.lstVideos.SelectedIndex = index;
                    }
                }
            }
        }

        private void btnVideoInquiry_Click(object sender, RoutedEventArgs e)
        {
            DoQueryVideos();
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            ObservableCollection<VideoFileInfo> lstVideo = this.lstVideos.ItemsSource as ObservableCollection<VideoFileInfo>;
            List<VideoFileInfo> lstVideos = new List<VideoFileInfo>();
            if (null != lstVideo)
            {
                // Only checked rows are acted on; the selection highlight plays no part.
                lstVideos = lstVideo.Where(item => item.IsCheck).ToList();
            }
            if (lstVideos.Count == 0)
            {
                MsgBox.Information(IsFitLanguageService.GetString("LNG_CustomKey245"));
                return;
            }
            // Deletion is refused while the embedded player is playing or paused.
            if (ctrlPlayer.myControl.MediaPlayer.State == MediaStates.Playing ||
                   ctrlPlayer.myControl.MediaPlayer.State == MediaStates.Paused)
            {
                MsgBox.Information(IsFitLanguageService.GetString("LNG_PleaseFristCloseVideo"));
                return;
            }
            ProgressInfo progress = new ProgressInfo();
            progress.TotalValue = lstVideos.Count;
            progress.Message = IsFitLanguageService.GetString("LNG_CustomKey246");
            // For each file, the worker removes the row on the UI thread through
            // Dispatcher.Invoke, deletes the file, then advances the progress by one, so
            // TotalValue equals the number of checked rows.
            ProgressBox.Show(progress, (pInfo) =>
            {
                // The try wraps the whole loop, so the first failing delete stops the remaining
                // files. By then that file's row has already been removed from the list.
                try
                {
                    Thread.Sleep(200);
                    foreach (var video in lstVideos)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            obsVideos.Remove(video);
                        }));
                        Thread.Sleep(10);
                        pInfo.Message = IsFitLanguageService.GetString("LNG_CustomKey247") + video.VideoPath;
                        FileInfo file = new FileInfo(video.VideoPath);
                        file.Delete();
                        pInfo.IncreaseProgress(1);
                    }
                }
                catch (Exception ex)
                {
                    MsgBox.Error(IsFitLanguageService.GetString("LNG_CustomKey248"), ex);
                }
            });
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            ObservableCollection<VideoFileInfo> lstVideo = this.lstVideos.ItemsSource as ObservableCollection<VideoFileInfo>;
            List<VideoFileInfo> lstVideos = new List<VideoFileInfo>();
            if (null != lstVideo)
            {
                lstVideos = lstVideo.Where(item => item.IsCheck).ToList();
            }
            if (lstVideos.Count == 0)
            {
                MsgBox.Information(IsFitLanguageService.GetString("LNG_CustomKey249"));
                return;
            }
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();         
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The chosen folder is created, if it does not exist, before any copy starts.
                string selectPath = dialog.SelectedPath;
                if (!Directory.Exists(selectPath))
                {
                    Directory.CreateDirectory(selectPath);
                }
                ProgressInfo progress = new ProgressInfo();
                progress.TotalValue = lstVideos.Count;
                progress.Message = IsFitLanguageService.GetString("LNG_CustomKey250");
                ProgressBox.Show(progress, (pInfo) =>
                {
                    try
                    {
                        Thread.Sleep(200);
                        foreach (var video in lstVideos)
                        {
                            pInfo.Message = IsFitLanguageService.GetString("LNG_CustomKey251") + video.VideoPath;
                            FileInfo file = new FileInfo(video.VideoPath);
                            // The target name is the file name only and overwrite is true. If two
                            // checked files from different source folders share a name, the one
                            // copied later is what ends up in the target.
                            file.CopyTo(Path.Combine(selectPath, video.Name), true);//不存在会自动创建
                            pInfo.IncreaseProgress(1);
                            Thread.Sleep(10);
                        }
                    }
                    catch (Exception ex)
                    {
                        MsgBox.Error(IsFitLanguageService.GetString("LNG_CustomKey252"), ex);
                    }
                });
            }
        }
        private void lstVideos_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Playback starts only when VisualDependency.IsDependencyHasParent accepts the clicked
            // element for ListBoxItem. It plays the selected row.
            if (VisualDependency.IsDependencyHasParent<ListBoxItem>(e.OriginalSource as DependencyObject))
            {
                //双击播放
                var playItem = lstVideos.SelectedItem as VideoFileInfo;
                if (playItem != null)
                {
                    ctrlPlayer.Play(playItem.VideoPath);
                }
            }
        }

        #region 视频查询
        /// <summary>
        /// 查询本地录像文件
        /// </summary>
        private void DoQueryVideos()
        {
            // All UI values are read here on the UI thread before the task starts, because the
            // background QueryVideo reaches the controls only through the Dispatcher.
            string stationName = txtStationName.Text.Trim();
            DateTime? beginTime = dpBeginTime.SelectTime;
            DateTime? endTime = dpEndTime.SelectTime;
            // An empty date picker widens that end of the range to a fixed far bound, so leaving
            // both empty matches every parsable time.
            if (beginTime == null)
            {
                beginTime = new DateTime(2010, 1, 1);//不选时间，从2010年开始
            }
            if (endTime == null)
            {
                endTime = new DateTime(2100, 1, 1);
            }
            // The selected item's Tag is the type filter passed on. "0" keeps every type; any
            // other value must equal the type QueryVideo derives from the file name.
            string videoType = ((ComboBoxItem)cmbVideoType.SelectedItem).Tag.ToString();
            // The list is cleared before the scan, so if the query fails or stops early, the old
            // results are not left on screen.
            lstVideos.ItemsSource = null;
            lstVideos.SelectedIndex = -1;
            tbkQueryInfo.Text = string.Empty;
            // Exceptions in the scan are caught inside the task and shown as a message with the
            // error text and stack trace.
            Task task = new Task(() =>
              {
                  try
                  {
                      QueryVideo(stationName, videoType, beginTime.Value, endTime.Value);
                  }
                  catch (Exception ex)
                  {
                      MsgBox.Information(string.Format(IsFitLanguageService.GetString("LNG_CustomKey253"), ex.Message, ex.StackTrace));
                  }
              });
            task.Start();
        }

        private void QueryVideo(string stationName, string videoType,DateTime beginTime, DateTime endTime)
        {
            //先得到存储的目录
            List<string> dirs = new List<string>();
            DirectoryInfo dirInfo =null;
            // Up to three folders are scanned: videos under the application base directory, plus
            // the two configured paths. Comparing FullName keeps a folder named by two settings
            // from being scanned twice.
            string rootRecordVideosDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "videos");
            if (Directory.Exists(rootRecordVideosDir))
            {
                dirInfo = new DirectoryInfo(rootRecordVideosDir);
                dirs.Add(dirInfo.FullName);
            }
            if (Directory.Exists(LocalInfoConfig.VideoPathConfig))
            {
                dirInfo = new DirectoryInfo(LocalInfoConfig.VideoPathConfig);
                if (!dirs.Contains(dirInfo.FullName))
                {
                    dirs.Add(dirInfo.FullName);
                }
            }
            if (Directory.Exists(LocalInfoConfig.HistoryPathConfig))
            {
                dirInfo = new DirectoryInfo(LocalInfoConfig.HistoryPathConfig);
                if (!dirs.Contains(dirInfo.FullName))
                {
                    dirs.Add(dirInfo.FullName);
                }
            }
            List<VideoFileInfo> lstVideos = new List<VideoFileInfo>();
            string[] name = null;
            DateTime time;
            bool flg = true;
            string type;
            bool bTime;
            foreach (string path in dirs)
            {
                dirInfo = new DirectoryInfo(path);
                // GetFiles with a pattern lists only the folder itself, not its subfolders.
                foreach (FileInfo file in dirInfo.GetFiles("*.mp4"))
                {
                    type = "1";
                    bTime = false;
                    // The name without its extension is split on underscores. For a name like
                    // cam_A_B.mp4 the segments are cam, A and B, and only the last two are
                    // examined; names with fewer than two segments are skipped.
                    name = file.Name.Substring(0, file.Name.LastIndexOf(".")).Split('_');
                    #region
                    if (name.Length >= 2)
                    {
                        // If the second-to-last segment parses as a 14-digit or 17-digit
                        // timestamp, the file is type "2"; otherwise it stays type "1".
                        if (DateTime.TryParseExact(name[name.Length - 2], "yyyyMMddHHmmss", null, System.Globalization.DateTimeStyles.None, out time) ||
                            DateTime.TryParseExact(name[name.Length - 2], "yyyyMMddHHmmssfff", null, System.Globalization.DateTimeStyles.None, out time))//设备启动时间
                        {
                            type = "2";
                        }
                        // The last segment must parse too, or the file is skipped. When it does,
                        // time holds that value, and the range check below compares it.
                        if (DateTime.TryParseExact(name[name.Length - 1], "yyyyMMddHHmmss", null, System.Globalization.DateTimeStyles.None, out time) ||
                            DateTime.TryParseExact(name[name.Length - 1], "yyyyMMddHHmmssfff", null, System.Globalization.DateTimeStyles.None, out time))
                        {
                            bTime = true;
                        }
                        if (videoType != "0")
                        {
                            if (type != videoType)
                            {
                                continue;//过滤掉不需要的数据
                            }
                        }
                        if (!bTime)//不验证
                        {
                            continue;
                        }
                        
                        // With an empty station name, flg keeps its earlier value. Otherwise the
                        // whole file name must contain the text, with case-sensitive matching.
                        if (!string.IsNullOrEmpty(stationName))
                        {
                            flg = file.Name.Contains(stationName);
                        }
                        if (flg)
                        {
                            if (time >= beginTime && time <= endTime)
                            {
                                var videoInfo = new VideoFileInfo();
                                videoInfo.VideoPath = file.FullName;
                                videoInfo.VideoTime = file.CreationTime;
                                videoInfo.Name = file.Name;
                                // id is the 1-based discovery order, assigned before the sort, so
                                // it does not follow the display order afterwards.
                                videoInfo.id = lstVideos.Count + 1;
                                // SortTime packs the creation time as yyyyMMddHHmmss into a long,
                                // whose numeric order matches time order to the second. The list
                                // is therefore ordered by creation time, while filtering used the
                                // time in the name.
                                videoInfo.SortTime = Convert.ToInt64(file.CreationTime.ToString("yyyyMMddHHmmss"));//排序字段
                                lstVideos.Add(videoInfo);
                            }
                        }
                    }
                    #endregion
                }
            }
            // More than 200 matches shows a message and returns, leaving the list empty as
            // DoQueryVideos cleared it.
            if (lstVideos.Count > 200)
            {
                MsgBox.Information(IsFitLanguageService.GetString("LNG_CustomKey254"));
                return;
            }
            lstVideos = lstVideos.OrderByDescending(item => item.SortTime).ToList();//降序排列
            obsVideos = new ObservableCollection<VideoFileInfo>();
            obsVideos.AddRange(lstVideos);           
            // ItemsSource and the summary text are set on the UI thread. The first row is
            // selected, and it is scrolled into view when there is one.
            this.Dispatcher.Invoke(new Action(() =>
                {
                    this.lstVideos.ItemsSource = obsVideos;
                    this.lstVideos.SelectedIndex = 0;
                    if (obsVideos.Count > 0)
                    {
                        this.lstVideos.ScrollIntoView(obsVideos[0]);
                    }
                    tbkQueryInfo.Text = string.Format(IsFitLanguageService.GetString("LNG_CustomKey255"), lstVideos.Count);
                }));
        }
        #endregion
    }
    /// <summary>
    /// One row of the result list. Only IsCheck raises PropertyChanged; the other properties are
    /// filled before the object is bound.
    /// </summary>
    public class VideoFileInfo:System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// 视频存储路径
        /// </summary>
        public string VideoPath { get; set; }
        /// <summary>
        /// 文件名
        /// </summary>
        public string Name { get; set; }
        private bool _isCheck;
        public bool IsCheck
        {
            get { return _isCheck; }
            set { _isCheck = value; Notify("IsCheck"); }
        }
        /// <summary>
        /// 记录时间
        /// </summary>
        public DateTime VideoTime { get; set; }

        public long SortTime { get; set; }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void Notify(string propName) { if (this.PropertyChanged != null) { this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propName)); } }
    }
}
