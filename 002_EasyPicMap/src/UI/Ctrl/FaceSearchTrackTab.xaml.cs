/*
 * Face search tab: the user picks a face photo, builds a list of filter devices and a time range,
 * then starts a search. SelectImage shows the chosen file as the button's preview and keeps both
 * its raw bytes and a decoded bitmap. The search click checks that an image and at least one
 * device exist, packs them with the time range into a FaceFilterInfo, and queues work on the
 * dispatcher that starts the manager's fetch and then opens SearchFaceWindow modally. Adding
 * devices is left to AddListDeviceEvent subscribers, while removing and clearing act on listDevice
 * directly.
 */
using EasyPicMap.UI.Ctrl;
using ICSharpCode.Core;
using FenroRen.ObjM.VM;
using TelsaFen.Common;
using SolteVan.Windows;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using EasyPicMap.Manager;
using EasyPicMap.Model;
using EasyPicMap.Windows;

namespace EasyPicMap.UI.Ctrl
{
    /// <summary>
    /// FaceSearchTrackTab.xaml 的交互逻辑
    /// </summary>
    public partial class FaceSearchTrackTab : UserControl,INotifyPropertyChanged
    {
        #region notify

        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void Notify(string propName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        #endregion

        /// <summary>
        /// Read once when the type is first used, from the PropertyService key shown, with an empty
        /// string if the key is unset.
        /// </summary>
        public static string FilterTypeFace = PropertyService.Get<string>("FilterTypeFaceDevice", "");

        /// <summary>
        /// The grid is bound to this collection instance in the constructor, so Add, Remove and
        /// Clear on it show up in the grid; assigning a new collection through the setter does not
        /// rebind ItemsSource.
        /// </summary>
        public ObservableCollection<ObjMonitoredVM> listDevice { 
            get { Notify("listDevice"); return _listDevice; } 
            set { _listDevice = value; Notify("listDevice"); } }

        private ObservableCollection<ObjMonitoredVM> _listDevice = new ObservableCollection<ObjMonitoredVM>();

        public FaceSearchTrackTab()
        {
            InitializeComponent();
            // The default range is the last five days up to now.
            this.BeginTime.SelectTime = DateTime.Now.AddDays(-5);
            this.EndTime.SelectTime = DateTime.Now;
            this.DataGridDeviceList.ItemsSource = this.listDevice;
        }
       
        /// <summary>
        /// 当前选中的图片
        /// </summary>
        public BitmapImage CurrentSelectedImage { get; set; }

        /// <summary>
        /// 当前选中图片的值
        /// </summary>
        public byte[] CurrentSelectedImageBin { get; set; }

        /// <summary>
        /// 浏览
        /// </summary>
        internal void SelectImage()
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.Title = "选择图像";
            openFileDialog.DefaultExt = ".jpg";
            openFileDialog.Filter = IsFitLanguageService.GetString("LNG_FacePicExtend");

            if (openFileDialog.ShowDialog() == true)
            {
                var fileName = openFileDialog.FileName;
                try
                {
                    // The preview is a fixed 143 by 170 image stretched to fill, and it replaces
                    // whatever the button showed before.
                    var image = new Image();
                    image.Height = 170;
                    image.Width = 143;
                    image.Source = new BitmapImage(new Uri(fileName, UriKind.RelativeOrAbsolute));
                    image.Stretch = System.Windows.Media.Stretch.Fill;
                    image.UpdateLayout();
                    this.BtnSelectImage.Content = image;

                    //加载图片buff
                    var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                    var fileBytes = new byte[fileStream.Length];
                    fileStream.Read(fileBytes, 0, fileBytes.Length);
                    fileStream.Close(); fileStream.Dispose();

                    this.CurrentSelectedImageBin = new byte[fileBytes.Length];
                    this.CurrentSelectedImageBin = fileBytes;

                    // OnLoad makes the bitmap decode fully during EndInit, which is why the memory
                    // stream can be disposed right after.
                    var ms = new MemoryStream(fileBytes);
                    var bImage = new BitmapImage();
                    bImage.BeginInit();
                    bImage.StreamSource = ms;
                    bImage.CacheOption = BitmapCacheOption.OnLoad;
                    bImage.EndInit();
                    ms.Dispose();
                    this.CurrentSelectedImage = bImage;
                }
                catch (Exception e)
                {
                    MsgBox.Error(e.Message);
                }
            }
        }
        private void BtnSelectImage_Click(object sender, RoutedEventArgs e)
        {
            this.SelectImage();
        }
        private void btnClearList_Click(object sender, RoutedEventArgs e)
        {
            this.listDevice.Clear();
        }
        private void DeleteDeviceItem_click(object sender, RoutedEventArgs e)
        {
            var btn = sender as System.Windows.Controls.Button;
            // Each row's delete button carries its row item as DataContext; if that item is not an
            // ObjMonitoredVM, the click does nothing.
            ObjMonitoredVM obvm = btn.DataContext as ObjMonitoredVM;
            if (obvm != null)
            {
                this.listDevice.Remove(obvm);
            }
        }
        /// <summary>
        /// 添加自定义过滤空间事件
        /// </summary>
        public event EventHandler AddListDeviceEvent;
        /// <summary>
        /// The tab does not add devices itself; subscribers receive the original click sender and
        /// args.
        /// </summary>
        private void AddDeviceList_Click(object sender, RoutedEventArgs e)
        {
            if (AddListDeviceEvent != null)
            {
                AddListDeviceEvent(sender, e);
            }
        }
        /// <summary>
        /// 执行查询
        /// </summary>
        private void BtnPicSearchPic_Click(object sender, RoutedEventArgs e)
        {
            var ffi = new FaceFilterInfo();
            // Both checks show a tip and return, so no search starts without an image and at least
            // one device.
            if (this.CurrentSelectedImage == null)
            {
                SolteVan.Ctrl.UIExtend.Tips("请选择图片");
                return;
            }
            if (this.listDevice.Count == 0)
            {
                SolteVan.Ctrl.UIExtend.Tips("请选择过滤设备");
                return;
            }
            ffi.DeviceList = this.listDevice;
            ffi.SelectedImageBin = this.CurrentSelectedImageBin;
            var begintime = this.BeginTime.SelectTime;
            var endtime = this.EndTime.SelectTime;
            // An empty picker falls back to the last day, which differs from the five-day default
            // set at construction.
            if (begintime == null) begintime = DateTime.Now.AddDays(-1);
            if (endtime == null) endtime = DateTime.Now;
            ffi.qryStartTime = begintime.Value;
            ffi.qryEndTime = endtime.Value;

            // BeginInvoke lets the click handler return first; the fetch call is made before the
            // window opens, and ShowDialog blocks until the results window closes.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                var FaceSearchWin = Application.Current.MainWindow;
                FaceSearchManager.Instance.GetNvrPicInfoThread(ffi);
                new SearchFaceWindow(ffi) { Owner = FaceSearchWin }.ShowDialog();
            }));
        }
    }
}
