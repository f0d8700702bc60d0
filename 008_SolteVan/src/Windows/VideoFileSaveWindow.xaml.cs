/*
 * Lets the user find a camera's recorded video files in a time range and save a chosen range as an
 * .mp4 file in a chosen folder. The constructor, through Init, wires a VideoFileDownload to the
 * window and sets the save folder from LocalInfoConfig, or from a "videos" folder under the
 * application base. It then queries the records for about 24 hours and sets the pickers and file
 * name from the earliest file. OK_Click validates the input, starts the download and binds the
 * progress elements to the downloader, and Vfd_PropertyChanged then watches the real start and
 * stop times it reports. Stop, cancel and window closing each call StopDownload, and a completed
 * download closes the window after five seconds.
 */
using ICSharpCode.Core;
using FenroRen.ObjM.Extend;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Model;
using TelsaFen.Common;
using SolteVan.Ctrl;
using SolteVan.Helper;
using GARNOVIA.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace SolteVan.Windows
{
    public partial class VideoFileSaveWindow : IsFitWindow
    {
        /// <summary>
        /// The camera whose records are queried and downloaded. It is also the source of the video
        /// name.
        /// </summary>
        private VMObjBase<MeteInstance> mete;
        /// <summary>
        /// The downloader created in Init. Every button handler and Window_Closed call it.
        /// </summary>
        private VideoFileDownload vfd;

        /// <summary>
        /// Counts consecutive RealStartTime notifications whose real start or stop time is still
        /// empty or earlier than the year 2000.
        /// </summary>
        private int waittime;

        /// <summary>
        /// True from a successful Download call until Stop, Cancel or Close. OK_Click uses it to
        /// stop a running download before starting another.
        /// </summary>
        private bool start;

        /// <summary>
        /// True while the real times are being checked. It is cleared on completion or after the
        /// error message.
        /// </summary>
        private bool CheckDownLoadState;

        /// <summary>
        /// With a null camera, the error message is shown and Init is skipped, so nothing is
        /// queried or wired up.
        /// </summary>
        public VideoFileSaveWindow(VMObjBase<MeteInstance> _mete, DateTime datetime = new DateTime())
        {
            // Required for the WPF Framework
            this.InitializeComponent();
            if (_mete == null)
            {
                MsgBox.Error(IsFitLanguageService.GetString("LNG_CustomKey290"));
                return;
            }
            mete = _mete;
            Init(datetime);
        }

        private void Init(DateTime datetime)
        {
            // For a camera "Cam1" whose parent is "SiteA" and a title "T", the title becomes
            // "SiteA_Cam1-T".
            this.Title = string.Format("{0}-{1}", this.GetVideoName(this.mete), this.Title);
            vfd = new VideoFileDownload();
            vfd.PropertyChanged += Vfd_PropertyChanged;
            vfd.OnDownloadComplete += OnComplete;

            // The text is set through the window's Dispatcher so the event can be raised from any
            // thread. For example, code 5 with text "x" shows "(5)x".
            vfd.VideoErrorNotify += (int errorCode, string errorText) =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.tbErrorInfo.Text = "(" + errorCode.ToString() + ")" + errorText;
                }));
            };

            waittime = 0;
            start = false;

            //初始化视频存储路径
            if (!String.IsNullOrEmpty(LocalInfoConfig.HistoryPathConfig))
            {
                tbFileSavePath.Text = LocalInfoConfig.HistoryPathConfig;
            }
            else
            {
                tbFileSavePath.Text = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "videos");
            }
            Tuple<DateTime, DateTime> dtTime = this.GetQueryFileTime(datetime);
            // Passing true makes QueryVideoFile set both pickers and the file name from the query
            // result.
            QueryVideoFile(dtTime.Item1, dtTime.Item2, true);
        }

        private void Vfd_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only RealStartTime notifications raised while a download is being checked are
            // handled. Other properties pass through to the bindings.
            if (CheckDownLoadState && e.PropertyName == "RealStartTime")
            {
                // For example, three notifications in a row with an empty or pre-2000 time move
                // waittime from 0 to 3, and the fourth notification shows the error. Any valid
                // pair resets the count to 0.
                if (waittime < 3)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // Dispatcher.Invoke runs synchronously, so waittime is updated before the
                        // next notification is handled. The texts are read from the bound text
                        // boxes and parsed with DateTime.Parse.
                        if (!String.IsNullOrEmpty(this.tbRealStartTime.Text) && !String.IsNullOrEmpty(this.tbRealStopTime.Text)
                                                && this.tbRealStartTime.Text != "" && this.tbRealStopTime.Text != ""
                                                && DateTime.Parse(this.tbRealStartTime.Text).Year >= 2000 && DateTime.Parse(this.tbRealStopTime.Text).Year >= 2000)
                        {
                            waittime = 0;
                        }
                        else
                        {
                            waittime++;
                        }
                    }));
                }
                else
                {
                    waittime = 0;

                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // Clearing the flag stops further checks, so the error is shown once per
                        // download.
                        CheckDownLoadState = false;
                        MsgBox.Error(IsFitLanguageService.GetString("LNG_CustomKey291"));
                    }));
                }
            }
        }

        /// <summary>
        /// 面板顶部拖动移动窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point mousePoint = Mouse.GetPosition(this);
            // Only the top 40 pixels act as a drag strip. Clicks there are marked handled even
            // when no drag starts.
            if (mousePoint.Y <= 40)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    this.DragMove();
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// 关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 点击OK按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            if (!this.CheckCondition())
                return;

            // A running download is stopped before a new one starts on the same downloader.
            if (start)
            {
                vfd.StopDownload();
            }

            if (!Directory.Exists(tbFileSavePath.Text))
            {
                Directory.CreateDirectory(tbFileSavePath.Text);
            }

            // A blank name becomes the video name plus the current time as yyyyMMddHHmmss.
            if (string.IsNullOrWhiteSpace(tbSaveFileName.Text))
                tbSaveFileName.Text =string.Format("{0}_{1}", this.GetVideoName(mete), DateTime.Now.ToString("yyyyMMddHHmmss"));

            // The folder and name are joined with "/", so "D:\rec" and "cam1" give
            // "D:\rec/cam1.mp4". CheckCondition has already ensured that both picker values exist.
            bool bRet = vfd.Download(tbFileSavePath.Text + "/" + tbSaveFileName.Text + ".mp4", begindatetimepicker.SelectTime.Value, enddatetimepicker.SelectTime.Value, mete);
            if (bRet)
            {
                //开始下载就禁用此按钮
                btnStartDown.IsEnabled = false;
                // Setting these together starts the real time checks, and Stop_Click and
                // Cancel_Click see a running download.
                CheckDownLoadState = true;
                start = true;
                // Binding these elements to vfd lets its property changes update the percentage,
                // real times and progress bar.
                tbSavePercent.DataContext = vfd;
                tbRealStartTime.DataContext = vfd;
                tbRealStopTime.DataContext = vfd;
                progressBar1.DataContext = vfd;
                // The folder is remembered only after a successful start, and Init offers it next
                // time.
                LocalInfoConfig.HistoryPathConfig = tbFileSavePath.Text;
            }
        }

        /// <summary>
        /// 检查所填数据是否符合规定
        /// </summary>
        /// <returns></returns>
        private bool CheckCondition(bool needFiles = true)
        {
            // A year below 1000 is treated as an unset time, and the same rule is applied to the
            // end picker.
            if (!begindatetimepicker.SelectTime.HasValue || begindatetimepicker.SelectTime.Value.Year < 1000)
            {
                MsgBox.Information(IsFitLanguageService.GetString("LNG_CustomKey292"));
                return false;
            }

            if (!enddatetimepicker.SelectTime.HasValue || enddatetimepicker.SelectTime.Value.Year < 1000)
            {
                MsgBox.Information(IsFitLanguageService.GetString("LNG_CustomKey293"));
                return false;
            }
            // Equal begin and end times pass. Only a begin time later than the end is rejected.
            if (begindatetimepicker.SelectTime > enddatetimepicker.SelectTime)
            {
                MsgBox.Information(IsFitLanguageService.GetString("LNG_CustomKey294"));
                return false;
            }

            if (string.IsNullOrEmpty(tbFileSavePath.Text))
            {
                MsgBox.Information(IsFitLanguageService.GetString("LNG_CustomKey295"));
                return false;
            }

            // needFiles requires at least one listed file. A query passes false.
            if (needFiles && dgHistoryVideo.Items.Count == 0)
            {
                MsgBox.Information(IsFitLanguageService.GetString("LNG_CustomKey296"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Window_Closed stops the download again, so StopDownload runs twice on cancel.
            vfd.StopDownload();
            start = false;

            this.Close();
        }

        /// <summary>
        /// 查询时间范围：指定时间前后12小时，若超出当前时间则取最近24小时
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private Tuple<DateTime, DateTime> GetQueryFileTime(DateTime dt)
        {
            DateTime begintime;
            DateTime endtime;
            DateTime now = DateTime.Now;
            // If dt is within 12 hours of now, or later, the range becomes the last 24 hours. With
            // the default dt (year 1), the range is also the last 24 hours.
            if (dt < DateTime.MinValue.AddHours(12) || dt.AddHours(12) > now)
            {
                begintime = now.AddHours(-24);
                endtime = now;
            }
            else
            {
                // Reached only when dt is at least 12 hours after DateTime.MinValue, so
                // AddHours(-12) stays in range. For example, a dt two days ago gives dt-12h to
                // dt+12h.
                begintime = dt.AddHours(-12);
                endtime = dt.AddHours(12);
            }

            return new Tuple<DateTime, DateTime>(begintime, endtime);


        }

        /// <summary>
        /// 视频名称：企业名称+摄像机名称
        /// </summary>
        /// <param name="_mete"></param>
        /// <returns></returns>
        private string GetVideoName(VMObjBase<MeteInstance> _mete)
        {
            // This gives "Parent_Name" when the camera object has a parent, and otherwise just the
            // object's name.
            if (_mete.Model.Obj.Parent != null)
                return _mete.Model.Obj.Parent.Name + "_" + _mete.Model.Obj.Name;
            else
                return _mete.Model.Obj.Name;
        }

        /// <summary>
        /// 点击停止按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Stop_Click(object sender, RoutedEventArgs e)
        {
            vfd.StopDownload();
            // Re-enabling the button also re-enables double-click editing in the file grid.
            btnStartDown.IsEnabled = true;
            start = false;
        }
        
        /// <summary>
        /// 点击浏览按钮：选择视频存储路径
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btbrowse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
            System.Windows.Forms.DialogResult result = dlg.ShowDialog();
            // Any other dialog result leaves the current folder unchanged.
            if (result == System.Windows.Forms.DialogResult.OK || result == System.Windows.Forms.DialogResult.Yes)
            {
                tbFileSavePath.Text = dlg.SelectedPath;
            }
        }

        /// <summary>
        /// 选择开始时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void begindatetimepicker_SelectTimeChanged(object sender, SelectTimeChangedEventArgs e)
        {
            // Each picker change rebuilds the file name from both times.
            this.SetFileName();
        }

        /// <summary>
        /// 选择结束时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void enddatetimepicker_SelectTimeChanged(object sender, SelectTimeChangedEventArgs e)
        {
            this.SetFileName();
        }

        /// <summary>
        /// 下载完成后关闭Window
        /// </summary>
        private void OnComplete()
        {
            // The event may arrive off the UI thread, so the state change and the text go through
            // the Dispatcher.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CheckDownLoadState = false;
                this.tbErrorInfo.Text = IsFitLanguageService.GetString("LNG_CustomKey298");

                // The five-second wait runs on a pool thread so the UI stays responsive. The close
                // is then marshalled back to the UI thread, and it triggers Window_Closed.
                Task.Factory.StartNew(() => {
                    System.Threading.Thread.Sleep(5000);

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.Close();
                    }));
                });
            }));
        }
        private void Window_Closed(object sender, EventArgs e)
        {
            // Runs on every close, whether or not a download was started.
            vfd.StopDownload();
            start = false;
        }


        private void btInquiryHistoryVideo(object sender, RoutedEventArgs e)
        {
            // The query uses the same checks as a download, except the rule that the grid is
            // not empty, so a query still works once the grid is empty.
            if (!CheckCondition(false))
            {
                return;
            }
            // bSetFileTime is false here, so the user's pickers and file name are kept.
            QueryVideoFile(begindatetimepicker.SelectTime.Value, enddatetimepicker.SelectTime.Value);
        }

        private void QueryVideoFile(DateTime beginTime, DateTime endTime, bool bSetFileTime=false)
        {
            // When the result is null or holds no files, the grid keeps its previous rows, and the
            // query range stands in for the file times.
            JsFileQueryResult jsFileQueryResult = QueryFile.QueryVideoRecord(this.mete, beginTime, endTime);
            DateTime fileQueryBegin = beginTime, fileQueryEnd = endTime;
            if (jsFileQueryResult != null && jsFileQueryResult.files.Count > 0)
            {
                List<VideoFileInfo> filelist = new List<VideoFileInfo>();
                foreach (var item in jsFileQueryResult.files)
                {
                    VideoFileInfo vfi = new VideoFileInfo();
                    DateTime dtEnd = Convert.ToDateTime(item.endTime);
                    vfi.startTime = Convert.ToDateTime(item.beginTime);
                    vfi.fileName = item.fileName;
                    // The text forms drop fractions of a second, so times read back from them are
                    // whole seconds.
                    vfi.beginTime = vfi.startTime.ToString("yyyy-MM-dd HH:mm:ss");
                    vfi.endTime = dtEnd.ToString("yyyy-MM-dd HH:mm:ss");
                    // TimeSpan.Hours excludes whole days, so a span of 25h 3m 0s is passed as 1,
                    // 3, 0.
                    TimeSpan tp = dtEnd - vfi.startTime;
                    vfi.timeDuration =string.Format( IsFitLanguageService.GetString("LNG_CustomKey299"),tp.Hours, tp.Minutes, tp.Seconds );
                    vfi.fileLength = this.GetFileLength(vfi.fileName);
                    filelist.Add(vfi);
                }
                // Sorting by the DateTime startTime makes the first row the earliest file. That
                // row's times are used below.
                filelist = filelist.OrderBy(item => item.startTime).ToList();
                dgHistoryVideo.ItemsSource = filelist;
                if (filelist.Count > 0)
                {
                    fileQueryBegin = Convert.ToDateTime(filelist[0].beginTime);
                    fileQueryEnd = Convert.ToDateTime(filelist[0].endTime);
                }
            }
            
            // Only the initial query sets the pickers, either to the earliest file's span or to
            // the queried range when no file is found.
            if(bSetFileTime)
            {
                this.begindatetimepicker.SelectTime = fileQueryBegin;
                enddatetimepicker.SelectTime = fileQueryEnd;
                this.SetFileName();
            }
        }

        private void SetFileName()
        {
            // This builds the name as name_begin_end with 14-digit stamps, such as "SiteA_Cam1_"
            // followed by the two yyyyMMddHHmmss values.
            tbSaveFileName.Text = string.Format("{0}_{1}_{2}", GetVideoName(mete), begindatetimepicker.SelectTime.Value.ToString("yyyyMMddHHmmss"), this.enddatetimepicker.SelectTime.Value.ToString("yyyyMMddHHmmss"));
        }

        /// <summary>
        /// 获取视频大小
        /// </summary>
        /// <param name="rtsp"></param>
        /// <returns></returns>
        private string GetFileLength(string rtsp)
        {
            string retstr = string.Empty;
            if (!string.IsNullOrEmpty(rtsp))
            {
                // The size is taken from the last "size" in the string. Without one, the size is
                // left blank.
                int n = rtsp.LastIndexOf("size");
                if (n < 0)
                {
                    return string.Empty;
                }
                string str = rtsp.Substring(n);
                // Turning "&" into "=" lets one split separate both keys and values. For example,
                // "size=5242880&x=1" becomes ["size", "5242880", "x", "1"].
                str = str.Replace('&', '=');
                string[] arr = str.Split('=');
                if (arr.Length < 2)
                {
                    return string.Empty;
                }
                if (string.IsNullOrEmpty(arr[1].ToString()))
                {
                    return string.Empty;
                }
                double size = Convert.ToDouble(arr[1].ToString());
                // The byte count is divided by 1048576 and rounded to two decimals, so 5242880
                // gives "5MB" and 1572864 gives "1.5MB".
                retstr = Math.Round((size / 1048576), 2) + "MB";
            }
            return retstr;
        }

        private void dgHistoryVideo_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // While a download runs, the start button is disabled and double-clicks are ignored.
            if(btnStartDown.IsEnabled==false)
            { return; }
            var fileInfo = dgHistoryVideo.SelectedItem as VideoFileInfo;
            if (fileInfo != null && dgHistoryVideo.CurrentColumn != null)
            {
                // DisplayIndex is the column's on-screen position, so the first shown column sets
                // the begin time and the second sets the end time. Other columns only rebuild the
                // file name.
                if (dgHistoryVideo.CurrentColumn.DisplayIndex == 0)
                {
                    begindatetimepicker.SelectTime = Convert.ToDateTime(fileInfo.beginTime);
                }
                else if (dgHistoryVideo.CurrentColumn.DisplayIndex == 1)
                {
                    enddatetimepicker.SelectTime = Convert.ToDateTime(fileInfo.endTime);
                }
                SetFileName();
            }
        }
    }
    /// <summary>
    /// A row of the history grid. startTime is kept as a DateTime for sorting, and the other
    /// members are display texts.
    /// </summary>
    public class VideoFileInfo
    {
        public DateTime startTime { get; set; }

        public string beginTime { get; set; }

        public string endTime { get; set; }

        public string timeDuration { get; set; }

        public string fileLength { get; set; }

        /// <summary>
        /// The name string returned by the query. GetFileLength reads the size from it.
        /// </summary>
        public string fileName { get; set; }
    }
}
