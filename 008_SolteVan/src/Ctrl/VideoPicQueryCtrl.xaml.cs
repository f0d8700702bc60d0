/*
 * A WPF user control that finds .jpg captures in up to two folders and lists the matching ones,
 * newest first, with thumbnails and a linked previewer. The folders are the application's "pic"
 * folder and a configured path. Files are kept when their name contains the station text, carries
 * the chosen capture type and holds a time within the chosen range. Init sets the default range,
 * hooks the previewer's index callbacks and runs the first query on Loaded. The query runs on a
 * background task, posts the results to the UI thread, then loads thumbnails one by one before
 * re-enabling the query button. obsImgs is the shared state behind the list, the previewer
 * callbacks and deletion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using GARNOVIA.Common;
using TelsaFen;
using TelsaFen.Common;
using System.Collections.ObjectModel;
using System.Threading;
using System.ComponentModel;
using SolteVan.Helper;
using SolteVan.Windows;
using FenroRen.ObjM.VM;
using System.Threading.Tasks;
using System.Runtime.InteropServices;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// VideoPicQueryCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class VideoPicQueryCtrl : UserControl
    {
        /// <summary>
        /// 截图文件名类
        /// </summary>
        public class ImageFileNameResolve
        {
            /// <summary>
            /// 文件名 20150512181920345.jpg
            /// </summary>
            public string FileName { get; set; }
            /// <summary>
            /// 截图类型
            /// '0':全部
            /// '1'':自动截图'
            /// '2'':按下截图'
            /// </summary>
            public string CaptureType { get; set; }

            /// <summary>
            /// 截图时间
            /// </summary>
            public DateTime? CaptureTime { get; set; }

            /// <summary>
            /// Splits the name without its extension on underscores; the last part is the time and
            /// the part before it is the type. For example "Station_1_20150512181920345.jpg" gives
            /// parts Station, 1 and 20150512181920345, so the type is "1" and the time parses with
            /// milliseconds. Callers pass names from a *.jpg search, so a dot is present.
            /// </summary>
            public ImageFileNameResolve(string fileName)
            {
                // Kept when the name has fewer than three parts, e.g. "20140320121222.jpg", so
                // such files match only when the type filter is "0".
                CaptureType = "0";
                FileName = fileName;
                string[] nameInfos = fileName.Substring(0, fileName.LastIndexOf("."))
                    .Split('_');
                //20140320121222.jpg
                if(nameInfos.Length >= 1)
                {
                    // Tries the 14-digit seconds form first, then the 17-digit form with
                    // milliseconds. If neither fits, CaptureTime stays null and QueryPictures
                    // skips the file.
                    bool parseSuccess = false;
                    DateTime dtResult;
                    //时间解析
                    if (DateTime.TryParseExact(nameInfos[nameInfos.Length - 1], "yyyyMMddHHmmss", null, System.Globalization.DateTimeStyles.None, out dtResult))
                        parseSuccess = true;
                    else if (DateTime.TryParseExact(nameInfos[nameInfos.Length - 1], "yyyyMMddHHmmssfff", null, System.Globalization.DateTimeStyles.None, out dtResult))
                        parseSuccess = true;

                    if(parseSuccess)
                        CaptureTime = dtResult;

                    //截图类型
                    if (nameInfos.Length >= 3)
                        CaptureType = nameInfos[nameInfos.Length - 2];
                }
   
            }
        }

        /// <summary>
        /// 图片文件信息类
        /// </summary>
        public class ImageFileInfo : INotifyPropertyChanged
        {
            public string ImagePath { get; set; }

            public string Name { get; set; }

            /// <summary>
            /// One-based position in the order files were found, given before sorting, so it does
            /// not follow the displayed order.
            /// </summary>
            public int id { get; set; }

            private bool _isCheck;
            /// <summary>
            /// 是否选中
            /// </summary>
            public bool IsCheck 
            {
                get
                {
                    return _isCheck;
                }
                set
                {
                    // Notifying lets bound checkboxes update when select-all sets this from code.
                    _isCheck = value;
                    Notify("IsCheck");
                }
            }

            private ImageSource imgSource;
            /// <summary>
            /// 图片源
            /// </summary>
            public ImageSource ImgSource 
            {
                get { return imgSource; }
                set
                {
                    // Starts null and is filled later by LoadImgSource on the UI thread; the
                    // notification makes the list show the thumbnail once it is ready.
                    imgSource = value;
                    Notify("ImgSource");
                }
            }
            /// <summary>
            /// 截图时间
            /// </summary>
            public DateTime ImageTime { get; set; }

            /// <summary>
            /// Capture time as a yyyyMMddHHmmss number, e.g. 18:19:20.345 on a day becomes
            /// ...181920, so milliseconds are dropped and captures in the same second tie when
            /// sorted.
            /// </summary>
            public long SortTime { get; set; }


            public event PropertyChangedEventHandler PropertyChanged;

            public void Notify(string propName)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propName));
                }
            }
        }

        /// <summary>
        /// Replaced on each query that returns 300 or fewer matches and null until the first one
        /// finishes; the previewer callbacks and deletion index into it, so its order must match
        /// the list.
        /// </summary>
        private ObservableCollection<ImageFileInfo> obsImgs;

        public VideoPicQueryCtrl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 初始化方法
        /// </summary>
        /// <param name="objVM">设备对象</param>
        public void Init(ObjMonitoredVM objVM)
        {
            // Default range runs from seven days before now to 23:59:59 today, which is midnight
            // tomorrow minus one second.
            this.dpBeginTime.SelectTime = DateTime.Now.AddDays(-7);
            this.dpEndTime.SelectTime = DateTime.Now.Date.AddDays(1).AddSeconds(-1);
            // The station name is used later as a substring filter on file names, so prefilling it
            // limits the first query to this device's station.
            if (objVM != null && objVM.Model.Parent != null)
            {
                //设置站点
                this.txtStationName.Text = objVM.Model.Parent.Name;
            }

            // The first query waits for Loaded; each Loaded event runs the query again.
            this.Loaded += (sender, e) =>
                {
                    DoQueryPictures();

                };

            // The previewer refers to images by index, which these callbacks map onto obsImgs.
            this.imgPreviewer.DeleteFile = this.OnPreviewerDeleteFile;
            this.imgPreviewer.GetImagePath = this.OnPreviewerGetFilePath;
        }

        /// <summary>
        /// 全选点击事件
        /// </summary>
        private void chkSelectAll_Click(object sender, RoutedEventArgs e)
        {
            bool isAllSelected = chkSelectAll.IsChecked.Value;
            // ItemsSource is null while a query runs, because DoQueryPictures clears it, so
            // select-all does nothing then.
            var lstImgTmp = this.lsPricture.ItemsSource as ObservableCollection<ImageFileInfo>;
            if (lstImgTmp != null && lstImgTmp.Count > 0)
            {
                foreach (var imgFile in lstImgTmp)
                {
                    imgFile.IsCheck = isAllSelected;
                }
            }
        }

        /// <summary>
        /// 导出截图按钮事件
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            var lstImgTmp = this.lsPricture.ItemsSource as ObservableCollection<ImageFileInfo>;
            List<ImageFileInfo> lstImgs = new List<ImageFileInfo>();
            if(lstImgTmp != null)
            {
                // Only checked items are exported, whatever item is selected.
                lstImgs = (from item in lstImgTmp
                           where item.IsCheck == true
                           select item).ToList();
            }

            if (lstImgs.Count == 0)
            {
                Windows.MsgBox.Information(IsFitLanguageService.GetString("LNG_CustomKey258"));
                return;
            }

            System.Windows.Forms.FolderBrowserDialog fbDialog = new System.Windows.Forms.FolderBrowserDialog();
            if (fbDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string selectPath = fbDialog.SelectedPath;
                // Creates the folder if it does not exist, so the copies below have a target.
                if (!Directory.Exists(selectPath))
                {
                    Directory.CreateDirectory(selectPath);
                }

                ProgressInfo pInfo = new ProgressInfo();
                pInfo.TotalValue = lstImgs.Count;
                pInfo.Message = IsFitLanguageService.GetString("LNG_CustomKey259");
                //遍历选择的图片, 进度条显示
                Windows.ProgressBox.Show(pInfo, (p) =>
                {
                    try
                    {
                        Thread.Sleep(200);
                        foreach (var image in lstImgs)
                        {
                            // p reports the current file and progress to the progress box.
                            p.Message = IsFitLanguageService.GetString("LNG_CustomKey260") + image.ImagePath;
                            FileInfo fInfo = new FileInfo(image.ImagePath);
                            // Copies under the original file name and overwrites any existing
                            // file, so same-named files from the two source folders end up as one
                            // copy.
                            fInfo.CopyTo(System.IO.Path.Combine(selectPath, image.Name), true);
                            p.IncreaseProgress(1);

                            Thread.Sleep(10);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The first failure stops the loop; files already copied stay in the
                        // target folder.
                        Windows.MsgBox.Error(IsFitLanguageService.GetString("LNG_CustomKey261"), ex);
                    }
                });

            }

        }

        /// <summary>
        /// 删除图片按钮事件
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            var lstImgTmp = this.lsPricture.ItemsSource as ObservableCollection<ImageFileInfo>;
            List<ImageFileInfo> lstImgs = new List<ImageFileInfo>();
            if (lstImgTmp != null)
            {
                lstImgs = (from item in lstImgTmp
                           where item.IsCheck == true
                           select item).ToList();
            }
            if (lstImgs.Count == 0)
            {
                Windows.MsgBox.Information(IsFitLanguageService.GetString("LNG_CustomKey262"));
                return;
            }

    

            ProgressInfo pInfo = new ProgressInfo();
            pInfo.TotalValue = lstImgs.Count;
            pInfo.Message = IsFitLanguageService.GetString("LNG_CustomKey263");

            ProgressBox.Show(pInfo, (p) =>
            {
                try
                {
                    Thread.Sleep(200);
                    foreach (var image in lstImgs)
                    {
                        // Removal from the list and previewer is done on the UI thread and waits,
                        // and it happens before the file is deleted, so a failed delete still
                        // leaves the item out of the list.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            obsImgs.Remove(image);
                            imgPreviewer.Remove(image);
                        }));

                        Thread.Sleep(10);

                        p.Message = IsFitLanguageService.GetString("LNG_CustomKey264") + image.ImagePath; 
                        FileInfo fInfo = new FileInfo(image.ImagePath);
                        // FileInfo.Delete does not throw when the file is already gone.
                        fInfo.Delete();
                        p.IncreaseProgress(1);
                    }
                }
                catch (Exception ex)
                {
                    // The first failure ends the loop; items after it stay in the list and on
                    // disk.
                    Windows.MsgBox.Error(IsFitLanguageService.GetString("LNG_CustomKey265"), ex);
                }
                
            });
        }

        private void btnPicInquiry_Click(object sender, RoutedEventArgs e)
        {
            DoQueryPictures();
        }

        /// <summary>
        /// 查询图片
        /// </summary>
        private void DoQueryPictures()
        {
            // Stays disabled until SetPicInquiryEnabled runs, which happens on error, on too many
            // results or after all thumbnails load.
            btnPicInquiry.IsEnabled = false;

            string stationName = txtStationName.Text.Trim();
            DateTime? beginTime = dpBeginTime.SelectTime;
            DateTime? endTime = dpEndTime.SelectTime;
            // The selected item's Tag is the capture type code; "0" means every type.
            string type = ((ComboBoxItem)cmbCaptureType.SelectedItem).Tag.ToString();
            // Missing bounds become a very wide range so the comparisons in QueryPictures need no
            // null checks.
            if (beginTime == null)
                beginTime = new DateTime(2010, 1, 1);

            if (endTime == null)
                endTime = new DateTime(2100, 1, 1);


            // The old results are cleared before the task starts, so an error or too many results
            // leaves an empty list.
            lsPricture.ItemsSource = null;
            lsPricture.SelectedIndex = -1;
            tbkQueryInfo.Text = string.Empty;
            imgPreviewer.SetImageCount(0);
            waitingBox.ShowWaiting();

            // QueryPictures reads the disk off the UI thread and posts its UI changes through the
            // Dispatcher.
            Task t = new Task(() =>
                {
                    try
                    {
                        QueryPictures(stationName, type, beginTime.Value, endTime.Value);
                    }
                    catch (Exception ex)
                    {
                        SetPicInquiryEnabled();
                        Windows.MsgBox.Information(IsFitLanguageService.GetString("LNG_CustomKey266") + ex.Message);
                    }

                    // Runs after both success and failure, so the waiting indicator is always
                    // hidden.
                    waitingBox.HideWaiting();
                });

            t.Start();

        }

        private void SetPicInquiryEnabled()
        {
            // BeginInvoke lets worker threads call this without waiting for the UI thread.
            this.btnPicInquiry.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.btnPicInquiry.IsEnabled = true;
                }));
        }

        /// <summary>
        /// 图片查询
        /// </summary>
        /// <param name="stationName"></param>
        /// <param name="captureType"></param>
        /// <param name="beginTime"></param>
        /// <param name="endTime"></param>
        private void QueryPictures(string stationName, string captureType, DateTime beginTime, DateTime endTime)
        {
            //图片的主目录

            //应用本身的图片目录
            List<string> lstPicPath = new List<string>();
            DirectoryInfo dir = null;
            // The application's own "pic" folder under the base directory is searched first.
            string appPicPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"pic");
            if (Directory.Exists(appPicPath))
            {
                dir = new DirectoryInfo(appPicPath);
                lstPicPath.Add(dir.FullName);
            }

            //在配置文件中配置的目录
            string configPicPath = LocalInfoConfig.PicturePath;
            if (Directory.Exists(configPicPath))
            {
                dir = new DirectoryInfo(configPicPath);
                // Comparing full paths stops the same folder from being scanned twice when the
                // config points at the application folder; the check is a case-sensitive string
                // match.
                if (!lstPicPath.Contains(dir.FullName))
                {
                    //如果跟应用本身的地址不相等，可以添加多个配置目录
                    lstPicPath.Add(dir.FullName);
                }
            }

            //图片的总集合
            List<ImageFileInfo> lstImgs = new List<ImageFileInfo>();

            bool bJudge = true;
            foreach (var picPath in lstPicPath)
            {
                dir = new DirectoryInfo(picPath);

                //遍历文件图片
                var lstFile = dir.GetFiles("*.jpg");
                foreach (var file in lstFile)
                {
                    // Reset for each file so one file's rejection does not carry over.
                    bJudge = true;

                    ImageFileNameResolve resolveFile = new ImageFileNameResolve(file.Name);
                    if(resolveFile.CaptureTime != null)
                    {
                        //条件过滤图片
                        if (!string.IsNullOrEmpty(stationName))
                        {
                            // A case-sensitive substring test on the whole name, so text that
                            // appears in the time part also matches.
                            bJudge = resolveFile.FileName.Contains(stationName);
                        }
                        //类型
                        if (bJudge && captureType != "0")
                        {
                            bJudge = (resolveFile.CaptureType == captureType);
                        }

                        if (bJudge)
                        {
                            // Both bounds are inclusive and include milliseconds, so a capture at
                            // 23:59:59.500 falls past an end of 23:59:59.
                            if (resolveFile.CaptureTime >= beginTime)
                            {
                                if (resolveFile.CaptureTime <= endTime)
                                {
                                    //条件 ok
                                    ImageFileInfo imgFileInfo = new ImageFileInfo();
                                    imgFileInfo.ImagePath = file.FullName;
                                    imgFileInfo.ImageTime = resolveFile.CaptureTime.Value;
                                    imgFileInfo.Name = file.Name;
                                    imgFileInfo.id = lstImgs.Count + 1;

                                    imgFileInfo.SortTime = Convert.ToInt64(resolveFile.CaptureTime.Value.ToString("yyyyMMddHHmmss"));

                                    lstImgs.Add(imgFileInfo);
                                }
                            }
                        }
                    }

                 
                }
            }

            // With more than 300 matches nothing is shown; the list was already cleared and the
            // caller hides the waiting box.
            if(lstImgs.Count > 300)
            {
                SetPicInquiryEnabled();


                Windows.MsgBox.Information(IsFitLanguageService.GetString("LNG_CustomKey267"));
                return;
            }

            // Newest first; the previewer indexes follow this order.
            lstImgs = lstImgs.OrderByDescending(item => item.SortTime).ToList();

            obsImgs = new ObservableCollection<ImageFileInfo>();
            obsImgs.AddRange(lstImgs);

            // Invoke waits, so the list is bound before any thumbnail is posted.
            this.Dispatcher.Invoke(new Action(() =>
                {
                    lsPricture.ItemsSource = obsImgs;
                    // Selecting the first item raises SelectionChanged, which previews it.
                    this.lsPricture.SelectedIndex = 0;
                    if (this.obsImgs.Count > 0)
                    {
                        lsPricture.ScrollIntoView(obsImgs[0]);
                    }

                    tbkQueryInfo.Text = string.Format(IsFitLanguageService.GetString("LNG_CustomKey268"), lstImgs.Count);
                    // Tells the previewer how many indexes it may ask for.
                    imgPreviewer.SetImageCount(obsImgs.Count);
                }));

            //开启线程，逐个加载
            Task.Factory.StartNew(() =>
                {
                    foreach (var img in lstImgs)
                    {
                        LoadImgSource(img);
                    }

                    // Runs only after every thumbnail request has been posted; the button is then
                    // re-enabled.
                    ReleaseMemory();
             
                    this.SetPicInquiryEnabled();
                });
        }

        /// <summary>
        /// 选中列表中的图片
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chk = sender as CheckBox;
            if (chk != null)
            {
                ImageFileInfo info = chk.DataContext as ImageFileInfo;
                var items = this.lsPricture.ItemsSource as ObservableCollection<ImageFileInfo>;
                if (info != null && items != null)
                {
                    // Clicking a checkbox also selects its row, so the previewer shows that image.
                    int index = items.IndexOf(info);
                    if (index >= 0)
                    {
                        this.lsPricture.SelectedIndex = index;
                    }
                }
            }
        }

        /// <summary>
        /// 选中图片列表的某一项
        /// </summary>
        private void lsPricture_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //选择某一项
            ImageFileInfo selectItem = this.lsPricture.SelectedItem as ImageFileInfo;
            if (selectItem != null)
            {
                int index = this.lsPricture.SelectedIndex;

                // The list index is passed straight on, which relies on the previewer and obsImgs
                // sharing one order.
                this.imgPreviewer.PreviewImage(index);
            }



        }

        /// <summary>
        /// 滚动ListBox到指定项
        /// </summary>
        private void ScrollImageItem(int index)
        {
            // Throws if obsImgs is null or the index is out of range.
            var item = this.obsImgs[index];

            lsPricture.Focus();
            lsPricture.SelectedItem = item;
            lsPricture.ScrollIntoView(item);

        }

        /// <summary>
        /// 加载图片源 bitmapImage
        /// </summary>
        private void LoadImgSource(ImageFileInfo fileInfo)
        {
            if(fileInfo != null)
            {
                System.Drawing.Bitmap bmp = null;
                try
                {
                    // Builds a 160x120 thumbnail on the worker thread; any failure is ignored,
                    // leaving bmp null so the full file is loaded instead.
                    bmp = CommonFunction.CreateThumbnail(fileInfo.ImagePath, 160, 120);
                }
                catch
                {
                }

                // Image objects are created on the UI thread and ImgSource is set there.
                this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ImageSource source = null;
                        if (bmp != null)
                        {
                            // GetHbitmap creates a GDI handle that the garbage collector does not
                            // free, so it is released in the finally block even if conversion
                            // fails.
                            IntPtr hBitmap = bmp.GetHbitmap();
                            try
                            {
                                // These size options ask for a bitmap at the primary screen's
                                // width and height, so the thumbnail is scaled to that size.
                                BitmapSizeOptions size = BitmapSizeOptions.FromWidthAndHeight((int)SystemParameters.PrimaryScreenWidth, (int)SystemParameters.PrimaryScreenHeight);
                                var imgSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, size);
                                source = imgSource;
                            }
                            finally
                            {
                                DeleteObject(hBitmap);
                            }

                            bmp.Dispose();
                        }
                        else
                        {
                            // Fallback loads the whole image file through a URI.
                            source = new BitmapImage(new Uri(fileInfo.ImagePath, UriKind.RelativeOrAbsolute));
                        }
                        fileInfo.ImgSource = source;
                    }));
            }


        }


        private string OnPreviewerGetFilePath(int index)
        {
            // Returns an empty string before the first query or for an index outside the list.
            if (obsImgs != null && index >= 0 && index < obsImgs.Count)
            {
                var imgFileInfo = this.obsImgs[index];
                // Keeps the list selection and scroll position in step with the image the
                // previewer moves to.
                this.lsPricture.SelectedItem = imgFileInfo;
                this.lsPricture.ScrollIntoView(imgFileInfo);

                return imgFileInfo.ImagePath;
            }

            return string.Empty;
        }

        private bool OnPreviewerDeleteFile(int index)
        {
            // Removes only the list entry and touches no file on disk.
            if (index >= 0 && index < obsImgs.Count)
            {
                obsImgs.RemoveAt(index);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Frees the GDI handle made by GetHbitmap in LoadImgSource.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        //释放内存
        private void ReleaseMemory()
        {
            // Forces a full collection after thumbnail loading, then waits for finalizers so the
            // freed bitmaps' resources are released before the button is enabled.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
