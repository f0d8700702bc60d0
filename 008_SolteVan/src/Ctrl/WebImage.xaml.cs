/*
 * Displays an image given by URL, with a waiting animation while it loads and a failure icon if
 * loading fails. A change of ImgUrl first clears the current download, then the URI scheme picks
 * the source. For http and https, the address is optionally rewritten from public to inside,
 * checked against a shared cache, and otherwise requested through HttpImageDown. A file URL reads
 * the disk through the same cache, and a pack URL loads an application resource. The paths end in
 * SetImageSource, which freezes the bitmap and posts it to the dispatcher, where it fades in; the
 * control can also print, save and rotate the shown image.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using SolteVan.Printer;
using SolteVan.Windows;

using TelsaFen.Common;

using Brushes = System.Windows.Media.Brushes;
using Color = System.Drawing.Color;
using Image = System.Windows.Controls.Image;
using FontFamily = System.Windows.Media.FontFamily;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// WebImage.xaml 的交互逻辑
    /// </summary>
    public partial class WebImage : UserControl
    {
        #region Static Fields
        private const string localImagePath = "/SolteVan;component/Imgs/";

        /// <summary>
        /// 图片路径的依赖属性
        /// </summary>
        public static readonly DependencyProperty ImgUrlProperty
            = DependencyProperty.Register("ImgUrl", typeof(string), typeof(WebImage), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(ImgUrlPropertyChanged)));

        #endregion

        /// <summary>
        /// This flag is true from the start of a load until SetImageSource runs, and the ImgUrl
        /// setter skips its own load call while it is set.
        /// </summary>
        private bool isLoading;
        private Storyboard storyboard;
        /// <summary>
        /// This is the download whose result may still be shown. The completion handler compares
        /// against it, and OnImgUrlChanged resets it to null so the result of any pending download
        /// is dropped.
        /// </summary>
        private volatile HttpImageDown currentImageDown;

        static WebImage()
        {
            // Reads the address mapping once from the configuration XML and keeps only the first
            // entry; with no entry the property stays null and URLs are not rewritten.
            TelsaFen.Common.XMLProcess xmlProcess = new XMLProcess(SolteVan.Helper.GarnoViaXmlPath.ConfigXmlFilePath);
            var configList = xmlProcess.Read<InsideIpConfig>();
            if (configList != null && configList.Count > 0)
            {
                InsideIpConfig = configList[0];
            }
        }
        #region Properties
        public static InsideIpConfig InsideIpConfig
        {
            get;
            set;
        }

        /// <summary>
        /// 设置或返回图片的路径
        /// </summary>
        public string ImgUrl
        {
            get { return (string)GetValue(ImgUrlProperty); }
            set
            {
                SetValue(ImgUrlProperty, value);

                // SetValue above already runs ImgUrlPropertyChanged when the value differs. If
                // that started a load that is still pending, isLoading is true and this second
                // call is skipped.
                if (!isLoading)
                    OnImgUrlChanged(value);
            }
        }
        #endregion

        #region Ctor
        public WebImage()
        {
            this.InitializeComponent();

            storyboard = Resources["waiting"] as Storyboard;
            PasswordBox pb = new PasswordBox();
        }
        #endregion

        #region Methods

        /// <summary>
        /// 图片URL改变操作
        /// </summary>
        /// <param name="strUrl">要改变的URL路径</param>
        public void OnImgUrlChanged(string strUrl)
        {
            // The download is cleared first so one still running for the previous URL no longer
            // matches and its result is not shown. An empty or null URL hides the waiting border
            // and blanks the image.
            currentImageDown = null;
            if (string.IsNullOrEmpty(strUrl))
            {
                brdWaiting.Visibility = Visibility.Collapsed;
                img.Source = null;
                img.UpdateLayout();
                return;
            }
            LoadImage(strUrl);
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public void Refresh()
        {
            // Reloads the current URL; a URL whose bitmap is in ClientCache.ImageSourceCache is
            // served from there rather than read again.
            OnImgUrlChanged(this.ImgUrl);
        }

        /// <summary>
        /// 加载网络图片
        /// </summary>
        /// <param name="strUrl">要加载的图片位置URL</param>
        private void LoadImage(string strUrl)
        {
            // The waiting state is set up before any source is touched. StopStoryboard later hides
            // it on success, or OnLoadError turns it into the failure display.
            BeginStoryboard();

            AsynLoadImage(strUrl);
        }

        /// <summary>
        /// 异步加载图片
        /// </summary>
        /// <param name="objUrl">要加载的图片URL路径</param>
        private void AsynLoadImage(object objUrl)
        {
            try
            {
                isLoading = true;
                string strUrl = objUrl.ToString();

                // A relative or malformed URL makes this constructor throw; the exception is
                // logged below and no image is set. A scheme other than the three handled here
                // matches no branch.
                Uri uri = new Uri(strUrl);
                //http
                if ("http".Equals(uri.Scheme, StringComparison.CurrentCultureIgnoreCase) || "https".Equals(uri.Scheme, StringComparison.CurrentCultureIgnoreCase))
                {
                    DownLoadImage(strUrl);
                }
                //file
                else if ("file".Equals(uri.Scheme, StringComparison.CurrentCultureIgnoreCase))
                {
                    LoadLocalImage(strUrl);
                }
                //自定义资源
                else if ("pack".Equals(uri.Scheme, StringComparison.CurrentCultureIgnoreCase))
                {
                    BitmapImage bitImage = new BitmapImage(uri);
                    SetImageSource(bitImage);
                }
            }
            catch (Exception ex)
            {
                TelsaFen.Common.LogHelper.Exception(this, ex);
            }
        }

        /// <summary>
        /// 从本地磁盘文件加载图片
        /// </summary>
        /// <param name="strUrl">本地物件的URL路径</param>
        private void LoadLocalImage(string strUrl)
        {
            BitmapImage bitImage = null;
            try
            {
                // Bitmaps are cached by the full URL string, in the same cache the HTTP path uses.
                bitImage = ClientCache.ImageSourceCache.Get(strUrl);
                if (bitImage == null)
                {
                    using (Stream s = new FileStream(strUrl, FileMode.Open, FileAccess.Read))
                    {
                        bitImage = new BitmapImage();
                        bitImage.BeginInit();
                        //设置缓存模式为OnLoad,防止打开文件被占用
                        bitImage.CacheOption = BitmapCacheOption.OnLoad;
                        // EndInit decodes everything here, which is why the bitmap stays usable
                        // after the stream is disposed.
                        bitImage.StreamSource = s;
                        bitImage.EndInit();
                    }
                    ClientCache.ImageSourceCache.Add(strUrl, bitImage);
                }
            }
            catch
            {
                // Any open or decode failure yields null, which SetImageSource turns into the
                // failure display; failures are not added to the cache.
                bitImage = null;
            }
            SetImageSource(bitImage);
        }
        #endregion

        #region 保存图片

        /// <summary>
        /// 打印图片
        /// </summary>
        public void Print()
        {
            // Only a BitmapImage source is printed; with no image nothing happens.
            BitmapImage bitIamge = this.img.Source as BitmapImage;
            if (bitIamge != null)
            {
                PrintFactory.Print(PrintTypeDefine.Image, bitIamge);
            }
        }

        /// <summary>
        /// 保存图片
        /// </summary>
        public bool SaveImage(string fileName)
        {
            // Without a name, the timestamp pattern yyyyMMddHHmmss is used. The extension comes
            // from ImgUrl, so a URL ending in "photo.PNG" gives "png" in both the dialog filter
            // and the suggested file name.
            if (string.IsNullOrEmpty(fileName))
                fileName = DateTime.Now.ToString("yyyyMMddHHmmss");

            string fileExternName = this.GetFileExtension();
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.Filter = string.Format(IsFitLanguageService.GetString("LNG_CustomKey140"), fileExternName);
            saveFileDialog.FileName = string.Format("{0}.{1}", fileName, fileExternName);
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {

                string saveFileName = saveFileDialog.FileName;
                // Returns true only when the user confirms the dialog and SaveImageFile reports
                // success.
                if (this.SaveImageFile(saveFileName))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 保存当前图片并指定相应的保存路径
        /// </summary>
        private bool SaveImageFile(string saveFileName)
        {
            // Encoder and file errors are reported in a message box and return false;
            // FileMode.Create overwrites an existing file.
            BitmapEncoder bitEncoder = this.GetBitmapEncoder();
            if (bitEncoder != null)
            {
                try
                {
                    BitmapSource bitmapSource = this.img.Source as BitmapSource;
                    if (bitmapSource != null)
                    {
                        bitEncoder.Frames.Add(BitmapFrame.Create(bitmapSource));
                        using (FileStream fstream = new FileStream(saveFileName, FileMode.Create, FileAccess.ReadWrite))
                        {
                            bitEncoder.Save(fstream);
                        }
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    MsgBox.Error(IsFitLanguageService.GetString("LNG_ImageSavedFailedM"), ex);
                }
            }
            return false;
        }

        /// <summary>
        /// 获取要保存的文件编码器
        /// </summary>
        private BitmapEncoder GetBitmapEncoder()
        {
            ImageFormat imgFormat = this.GetImageFormat();
            BitmapEncoder bitEncoder = null;
            // Every format GetImageFormat can return has a branch in this chain.
            if (imgFormat == ImageFormat.Jpeg)
            {
                bitEncoder = new JpegBitmapEncoder();
            }
            else if (imgFormat == ImageFormat.Bmp)
            {
                bitEncoder = new BmpBitmapEncoder();
            }
            else if (imgFormat == ImageFormat.Png)
            {
                bitEncoder = new PngBitmapEncoder();
            }
            else if (imgFormat == ImageFormat.Tiff)
            {
                bitEncoder = new TiffBitmapEncoder();
            }
            else if (imgFormat == ImageFormat.Gif)
            {
                bitEncoder = new GifBitmapEncoder();
            }
            else if (imgFormat == ImageFormat.Wmf)
            {
                bitEncoder = new WmpBitmapEncoder();
            }
            return bitEncoder;
        }
        #endregion

        #region 图像旋转
        /// <summary>
        /// 左旋转
        /// </summary>
        public void LeftRotate()
        {
            // The angle is not normalised: two left turns from 0 give -180, and four give -360.
            this.imgRotate.Angle = this.imgRotate.Angle - 90;
        }

        /// <summary>
        /// 右旋转
        /// </summary>
        public void RightRotate()
        {
            // This mirrors LeftRotate; for example, 270 plus one right turn gives 360.
            this.imgRotate.Angle = this.imgRotate.Angle + 90;
        }
        #endregion

        #region 网络图片下载

        /// <summary>
        /// HTTP异步下载图片
        /// </summary>
        /// <param name="strUrl">要下载图片URL</param>
        private void DownLoadImage(string strUrl)
        {
            if (InsideIpConfig != null)
            {
                // Rewriting happens before the cache lookup, so the cache key is the rewritten
                // URL.
                strUrl = this.ReplaceIpAddress(strUrl);
            }

            BitmapImage bitImage = ClientCache.ImageSourceCache.Get(strUrl);
            if (bitImage == null)
            {
                // A new downloader is created per request, and storing it in currentImageDown
                // marks it as the one whose result is shown.
                HttpImageDown imgDown = new HttpImageDown();
                imgDown.OnRequestComplected += imageDown_OnRequestComplected;
                currentImageDown = imgDown;
                imgDown.OnRequest(strUrl);
            }
            else
            {
                SetImageSource(bitImage);
            }
        }

        /// <summary>
        /// 替换IP地址
        /// </summary>
        private string ReplaceIpAddress(string strUrl)
        {
            // String.Replace throws on an empty search string, so an unset public address leaves
            // the URL unchanged. Otherwise every occurrence of the public address text becomes the
            // inside address.
            if (string.IsNullOrEmpty(InsideIpConfig.PublicIPAddress))
                return strUrl;
            return strUrl.Replace(InsideIpConfig.PublicIPAddress, InsideIpConfig.InsideIPAddress);
        }

        /// <summary>
        /// 图片下载完成
        /// </summary>
        private void imageDown_OnRequestComplected(HttpImageDown httpImageDown, byte[] byts)
        {
            BitmapImage bitImage = null;
            try
            {
                using (Stream stream = new MemoryStream(byts))
                {
                    bitImage = new BitmapImage();
                    bitImage.BeginInit();
                    //设置缓存模式为OnLoad,防止打开文件被占用
                    bitImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitImage.StreamSource = stream;
                    bitImage.EndInit();
                }
                // The bitmap is cached before the staleness check, so a superseded download still
                // fills the cache for later requests of that URL.
                ClientCache.ImageSourceCache.Add(httpImageDown.Url, bitImage);
            }
            catch
            {
                bitImage = null;
            }
            // A result whose downloader is no longer currentImageDown belongs to an earlier URL
            // and is dropped.
            if (httpImageDown != currentImageDown)
                return;
            SetImageSource(bitImage);
        }
        #endregion

        #region 加载相关
        /// <summary>
        /// 设置图片的来源
        /// </summary>
        /// <param name="bitImage">要设置的图片来源</param>
        private void SetImageSource(BitmapImage bitImage)
        {
            // isLoading is cleared on success and failure alike, which re-enables the ImgUrl
            // setter's own load call.
            isLoading = false;
            if (bitImage != null)
            {
                if (bitImage.CanFreeze)
                {
                    // A frozen bitmap can be used from any thread, which lets it be handed to the
                    // dispatcher whichever thread finished loading.
                    bitImage.Freeze();
                }
                // Background priority lets pending layout and input run before the new image is
                // shown.
                Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action<BitmapImage>((imgSource) =>
                {
                    OnImageLoadCompleted(imgSource);
                }), bitImage);
            }
            else
            {
                OnLoadError();
            }
        }

        /// <summary>
        /// 图片加载完成
        /// </summary>
        /// <param name="imgSource">加载完成的图片来源</param>
        private void OnImageLoadCompleted(BitmapImage imgSource)
        {
            StopStoryboard();
            img.Source = imgSource;
            Storyboard imgAnimation = new Storyboard();
            // Fades the image from transparent to opaque over 500 ms each time a load completes.
            DoubleAnimation opacityAnimation = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromMilliseconds(500)));
            Storyboard.SetTarget(opacityAnimation, img);
            Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath(UIElement.OpacityProperty));
            imgAnimation.Children.Add(opacityAnimation);
            imgAnimation.Begin();
        }

        /// <summary>
        /// 加载出错
        /// </summary>
        private void OnLoadError()
        {
            // The work is queued on the dispatcher because a failure may be reported off the UI
            // thread. The waiting border stays visible so it shows the failure text and icon
            // instead of the loading icon.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                tbkLoadInfo.Text = IsFitLanguageService.GetString("LNG_LoadFailed");
                imgWait.Source = new BitmapImage(new Uri("/SolteVan;component/Imgs/imgfail32.png", UriKind.RelativeOrAbsolute));
                img.Source = null;
                storyboard.Stop();
            }));
        }

        /// <summary>
        /// 开始动画
        /// </summary>
        private void BeginStoryboard()
        {
            tbkLoadInfo.Text = IsFitLanguageService.GetString("LNG_Loading");
            imgWait.Source = new BitmapImage(new Uri("/SolteVan;component/Imgs/loading32.png", UriKind.RelativeOrAbsolute));
            brdWaiting.Visibility = Visibility.Visible;

            storyboard.Begin();
        }

        /// <summary>
        /// 停止动画
        /// </summary>
        private void StopStoryboard()
        {
            storyboard.Stop();
            brdWaiting.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region
        /// <summary>
        /// 图片路径改变处理
        /// </summary>
        private static void ImgUrlPropertyChanged(DependencyObject dobj, DependencyPropertyChangedEventArgs e)
        {
            WebImage web = dobj as WebImage;
            if (web != null)
            {
                string newValue = e.NewValue as string;
                string oldValue = e.OldValue as string;

                // Strings are compared, so null and empty count as different, and switching
                // between them still runs OnImgUrlChanged.
                if (newValue != oldValue)
                {
                    web.OnImgUrlChanged(newValue);
                }
            }
        }

        /// <summary>
        /// 获取图片的格式类型
        /// </summary>
        private ImageFormat GetImageFormat()
        {
            string ext = GetFileExtension();
            switch (ext)
            {
                case "jpg":
                case "jpeg":
                    return ImageFormat.Jpeg;
                case "bmp":
                    return ImageFormat.Bmp;
                case "png":
                    return ImageFormat.Png;
                case "tiff":
                    return ImageFormat.Tiff;
                case "gif":
                    return ImageFormat.Gif;
                case "wmf":
                    return ImageFormat.Wmf;
                default:
                    // Unknown extensions are saved as JPEG.
                    return ImageFormat.Jpeg;
            }
        }

        /// <summary>
        /// 获取文件的扩展名
        /// </summary>
        private string GetFileExtension()
        {
            // Takes everything after the last dot, lowercased, so "a/b.JPG" gives "jpg". Without a
            // dot, LastIndexOf returns -1 and the whole URL comes back. A query such as
            // "b.jpg?v=1" gives "jpg?v=1", which GetImageFormat maps to JPEG.
            int index = this.ImgUrl.LastIndexOf(".");
            string fileExternName = this.ImgUrl.Substring(index + 1).ToLower();
            return fileExternName;
        }
        #endregion
    }

    /// <summary>
    /// Address mapping that the WebImage static constructor reads from the configuration XML. Id is
    /// fixed, and both addresses start empty, so an unset public address disables rewriting.
    /// </summary>
    [XmlNodeAttribute("InsideIpConfig", "IpAddress")]
    public class InsideIpConfig
    {
        [XmlAttribute]
        public string Id
        {
            get { return "InsideIpConfig"; }
        }

        [XmlAttribute]
        public string InsideIPAddress
        {
            get;
            set;
        }

        [XmlAttribute]
        public string PublicIPAddress
        {
            get;
            set;
        }

        public InsideIpConfig()
        {
            InsideIPAddress = string.Empty;
            PublicIPAddress = string.Empty;
        }
    }
}
