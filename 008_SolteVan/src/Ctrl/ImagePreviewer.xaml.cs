/*
 * Displays one image at a time from a host-supplied list and lets the user page through, zoom,
 * pan, rotate, delete and print it. The host must assign GetImagePath (and DeleteFile for
 * deletion) before calling SetImageCount or PreviewImage(int), because the private PreviewImage
 * does nothing while GetImagePath is null. Every shown image goes through that private
 * PreviewImage, which loads the path, keeps it in imgPreview.Tag, updates the navigation buttons
 * and resets zoom and rotation with FitToSize. Zooming resizes viewBox against the container size
 * captured at the first zoom after each reset, and panning moves the offsets of svImgContainer.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using GARNOVIA.Common;
using SolteVan.Printer;
using TelsaFen.Common;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 图片预览工具<see cref="UserControl"/>
    /// 
    /// 使用方法，1.在XAML里面引用命名空间，<code><xxx:ImagePreviewer Width="200" Height="400" x:Name="imgPreviewer" /></code>
    /// 2.查看图片<code>imgPreviewer.PreviewImage(arg);</code>
    /// 上一图片<code>OnPreImage(sender,e);</code>
    /// 下一图片<code>OnNextImage(sender,e);</code>
    /// 自适应<code>OnFitToSize(sender,e);</code>
    /// 放大<code>OnZoomInImage(sender,e);</code>
    /// 缩小<code>OnZoomOutImage(sender,e);</code>
    /// 左旋转<code>OnLeftRotate(sender,e);</code>
    /// 右旋转<code>OnRightRotate(sender,e);</code>
    /// </summary>
    public partial class ImagePreviewer : UserControl
    {
        #region 字段变量定义.

        /// <summary>
        /// 图片源缩放率
        /// </summary>
        private double zoomRatio = 1;

        /// <summary>
        /// 单击一次放大的比例
        /// </summary>
        private const double onceEnlargeRate = 0.1;

        /// <summary>
        /// 缩放前的原始宽度
        /// </summary>
        private double oraginalWidth = 0;

        /// <summary>
        /// 缩放前的原始高度
        /// </summary>
        private double oraginalHeight = 0;

        /// <summary>
        /// 当前预览次数
        /// </summary>
        private int previewCount = 0;

        /// <summary>
        /// 图片数量
        /// </summary>
        private int imageCount = 0;

        /// <summary>
        /// 当前显示第几张
        /// </summary>
        private int currentShowIndex = 0;

        /// <summary>
        /// 鼠标左键时，坐标指定
        /// </summary>
        private Point mouseLeftButtonDownPoint = new Point(0, 0);

        /// <summary>
        /// 鼠标滚动后，鼠标离左上角的距离
        /// </summary>
        private Point lastScrollMousePoint = new Point(0, 0);

        /// <summary>
        /// 图片旋转动画
        /// </summary>
        private Storyboard rotateStoryboard;

        /// <summary>
        /// 删除图片函数
        /// </summary>
        public Func<int, bool> DeleteFile;

        /// <summary>
        /// 返回图片路径函数
        /// </summary>
        public Func<int, string> GetImagePath;

        #endregion

        #region 变量属性.

        #region 快变属性

        /// <summary>
        /// Start angle written by RotateAngle just before the rotation storyboard begins.
        /// </summary>
        public double FromRotateAngle
        {
            get { return (double)GetValue(FromRotateAngleProperty); }
            set { SetValue(FromRotateAngleProperty, value); }
        }

        /// <summary>
        /// End angle written by RotateAngle just before the rotation storyboard begins.
        /// </summary>
        public double ToRotateAngle
        {
            get { return (double)GetValue(ToRotateAngleProperty); }
            set { SetValue(ToRotateAngleProperty, value); }
        }
        

        /// <summary>
        /// Both angle properties are registered with a default of 0.
        /// </summary>
        public static DependencyProperty FromRotateAngleProperty = DependencyProperty.Register(
            "FromRotateAngle", typeof(double), typeof(ImagePreviewer), new PropertyMetadata((double)0));

        public static DependencyProperty ToRotateAngleProperty = DependencyProperty.Register(
            "ToRotateAngle", typeof(double), typeof(ImagePreviewer), new PropertyMetadata((double)0));
        #endregion
        #endregion

        #region 构造函数与析构函数.

        /// <summary>
        /// <see cref="ImagePreviewer"/>构造函数
        /// </summary>
        public ImagePreviewer()
        {
            InitializeComponent();
            // FindResource throws if the key is missing, while the "as" cast yields null for a
            // resource of another type; RotateAngle checks for null and then only sets the angles.
            this.rotateStoryboard = this.FindResource("imgRotateStoryboard") as Storyboard;
        }

        #endregion

        #region 事件响应.

        private void btnPrevImage_Click(object sender, RoutedEventArgs e)
        {
            // No bounds check here: SetNavigateButtonEnable disables this button at index 0, which
            // keeps the index from going negative.
            this.currentShowIndex--;
            this.PreviewImage();
        }

        private void btnNextImage_Click(object sender, RoutedEventArgs e)
        {
            // No bounds check here: SetNavigateButtonEnable disables this button at the last
            // index.
            this.currentShowIndex++;
            this.PreviewImage();
        }

        private void btnZoomIn_Click(object sender, RoutedEventArgs e)
        {
            this.ZoomImage(true);
        }

        private void btnZoomOut_Click(object sender, RoutedEventArgs e)
        {
            this.ZoomImage(false);
        }

        private void btnDeleteImage_Click(object sender, RoutedEventArgs e)
        {
            // Tag holds the path of the shown image, set by PreviewImage; nothing happens when no
            // image is shown or the file no longer exists.
            var fileName = this.imgPreview.Tag as string;
            if (string.IsNullOrEmpty(fileName) == false && File.Exists(fileName))
            {
                if (Windows.MsgBox.Question(IsFitLanguageService.GetString("LNG_CustomKey147")) == MessageBoxResult.Yes)
                {
                    try
                    {
                        // The file is deleted before the callback runs; if DeleteFile is null or
                        // returns false, the file is gone but the count and index stay unchanged
                        // and nothing is re-shown.
                        File.Delete(fileName);
                        if (DeleteFile != null && DeleteFile(this.currentShowIndex))
                        {
                            // Picks the image to show next, e.g. with 3 images at index 1: count
                            // 2, index 0, then back to 1, the image that moved into that slot; at
                            // index 2: count 2, index 1 stays, the new last image; at index 0:
                            // index -1 becomes 0.
                            this.imageCount--;
                            this.currentShowIndex--;
                            if (this.imageCount < 1)
                            {
                                this.currentShowIndex = -1;
                            }
                            else if (this.imageCount == 1)
                            {
                                this.currentShowIndex = 0;
                            }
                            else
                            {
                                if (this.currentShowIndex < this.imageCount - 1)
                                {
                                    this.currentShowIndex++;
                                }
                            }
                            // Re-shows at the adjusted index; with no images left the index is -1,
                            // which is passed to GetImagePath.
                            this.PreviewImage();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures from the file deletion or from the DeleteFile callback are both
                        // reported here with the file name.
                        Windows.MsgBox.Error(IsFitLanguageService.GetString("LNG_CustomKey148") + fileName, ex);
                    }
                }
            }
        }

        private void btnFitToSize_Click(object sender, RoutedEventArgs e)
        {
            this.FitToSize(true);
        }

        private void btnLeftRotate_Click(object sender, RoutedEventArgs e)
        {
            // FitToSize(false) clears the zoom but keeps the current angle, so the turn adds to
            // it.
            this.FitToSize(false);
            this.RotateAngle(-90);
        }

        private void btnRigthRotate_Click(object sender, RoutedEventArgs e)
        {
            this.FitToSize(false);
            this.RotateAngle(90);
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing happens only when Source is a BitmapImage; other source types are ignored.
            var bitMapImage = this.imgPreview.Source as System.Windows.Media.Imaging.BitmapImage;
            if (bitMapImage != null)
            {
                PrintFactory.Print(PrintTypeDefine.Image, bitMapImage);
            }
        }

        private void svImgContainer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A zero delta counts as zooming out.
            if (e.Delta > 0)
            {
                this.ZoomImage(true);
            }
            else
            {
                this.ZoomImage(false);
            }
        }

        private void svImgContainer_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Stores the drag start in container coordinates; any press without the left
                // button resets it to (0,0), which MouseMove treats as no drag.
                this.mouseLeftButtonDownPoint = e.GetPosition(this.svImgContainer);
            }
            else
            {
                this.mouseLeftButtonDownPoint = new Point(0, 0);
            }
        }

        private void svImgContainer_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // A zero X means no drag is in progress; a positive Y alone counts only while vertical
            // scrolling is not disabled.
            if (this.mouseLeftButtonDownPoint.X > 0
                || (this.mouseLeftButtonDownPoint.Y > 0 && this.svImgContainer.VerticalScrollBarVisibility != ScrollBarVisibility.Disabled))
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    Point currentPoint = e.GetPosition(this.svImgContainer);
                    // Moving the pointer 30 px right lowers the horizontal offset by 30, so the
                    // content follows the pointer.
                    double pointX = currentPoint.X - this.mouseLeftButtonDownPoint.X;
                    double pointY = currentPoint.Y - this.mouseLeftButtonDownPoint.Y;
                    this.svImgContainer.ScrollToHorizontalOffset(this.svImgContainer.HorizontalOffset - pointX);
                    this.svImgContainer.ScrollToVerticalOffset(this.svImgContainer.VerticalOffset - pointY);
                    // Storing the current point makes each following delta relative to the
                    // previous move, not to the first press.
                    this.mouseLeftButtonDownPoint = currentPoint;
                }
            }
        }

        #endregion

        #region 方法.

        /// <summary>
        /// 指定图片的总数量
        /// </summary>
        /// <param name="count">指定图片的总数量</param>
        public void SetImageCount(int count)
        {
            // Always restarts at the first image; with a count of 0 GetImagePath is still called
            // with index 0.
            currentShowIndex = 0;
            this.imageCount = count;
            this.PreviewImage();
        }

        /// <summary>
        /// 预览第几张图片
        /// </summary>
        /// <param name="imageIndex">第几张图片,从0开始</param>
        public void PreviewImage(int imageIndex)
        {
            // Out-of-range indexes are ignored and the current image stays shown.
            if (imageIndex >= 0 && imageIndex < this.imageCount)
            {
                this.currentShowIndex = imageIndex;
                this.PreviewImage();
            }
        }

        /// <summary>
        /// 图片自适应Viewer大小
        /// </summary>
        private void FitToSize(bool isResetAngle)
        {
            // Zeroing the height makes the next ZoomImage capture the container size again.
            this.oraginalHeight = 0;
            if (isResetAngle)
            {
                if (this.imgRotate.Angle != 0)
                {
                    this.RotateAngle(0);
                }
            }
            this.zoomRatio = 1;
            // NaN is WPF's Auto size, so viewBox returns to its layout size.
            this.viewBox.Width = Double.NaN;
            this.viewBox.Height = Double.NaN;
            // Disabled scrollbars keep the image fitted to the viewer and also stop vertical-only
            // dragging in MouseMove.
            this.svImgContainer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            this.svImgContainer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
        }

        /// <summary>
        /// 图片旋转
        /// </summary>
        /// <param name="angle">根据累加的结果来旋转图片角度</param>
        private void RotateAngle(double angle)
        {
            // Rounds the current angle up to a multiple of 90, so a mid-animation 45 becomes 90
            // and -135 becomes -90.
            double currentAngle = Math.Ceiling(this.imgRotate.Angle / 90) * 90;
            this.FromRotateAngle = currentAngle;
            if (angle != 0)
            {
                // Angles accumulate without wrapping, e.g. four right turns from 0 end at 360.
                this.ToRotateAngle = currentAngle + angle;
            }
            else
            {
                this.ToRotateAngle = angle;
            }
            
            if (angle == 0)
            {
                // A reset animates a quarter turn into 0 instead of from the real angle: a
                // positive angle such as 180 runs from -90 to 0, and any other angle runs from 90
                // to 0.
                this.FromRotateAngle = this.FromRotateAngle > 0 ? -90 : 90;
            }
            if (this.rotateStoryboard != null)
            {
                this.rotateStoryboard.Begin();
            }
        }

        #region show图片

        /// <summary>
        /// 预览当前的图片
        /// </summary>
        private void PreviewImage()
        {
            if (this.GetImagePath != null)
            {
                // The callback may return null or empty, which clears the display instead of
                // loading.
                var fileName = this.GetImagePath(this.currentShowIndex);
                try
                {
                    if (string.IsNullOrEmpty(fileName) == false)
                    {
                        this.imgPreview.Source = CommonFunction.CreateImageSource(fileName);
                        // Tag keeps the path for deletion and for Remove.
                        this.imgPreview.Tag = fileName;
                    }
                    else
                    {
                        this.imgPreview.Source = null;
                        this.imgPreview.Tag = null;
                    }
                    this.SetNavigateButtonEnable(this.currentShowIndex);                   
                    // Each newly shown image starts unzoomed and unrotated.
                    this.FitToSize(true);
                }
                catch (Exception ex)
                {
                    // If loading throws, Tag and the navigation buttons keep their previous state;
                    // the message includes the path.
                    Windows.MsgBox.Error(IsFitLanguageService.GetString("LNG_CustomKey149") + fileName, ex);
                }
            }
        }

        /// <summary>
        /// 释放内存
        /// </summary>
        private void ReleaseMemory()
        {
            // Calls 1 to 101 only count; every 102nd call resets the counter and forces a full
            // collection and finalizer wait.
            if (this.previewCount <= 100)
            {
                this.previewCount++;
            }
            else
            {
                this.previewCount = 0;
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        private void SetNavigateButtonEnable(int index)
        {
            // With no images the whole button panel is disabled and the per-button checks are
            // skipped.
            if (this.imageCount <= 0)
            {
                this.brdButtons.IsEnabled = false;
                return;
            }
            else
            {
                this.brdButtons.IsEnabled = true;
            }

            // For example, 4 images at index 0 disable only Previous, at index 3 only Next, and a
            // single image disables both.
            if (index == 0 || this.imageCount == 1)
            {
                this.btnPrevImage.IsEnabled = false;
            }
            else
            {
                this.btnPrevImage.IsEnabled = true;
            }

            if (index == this.imageCount - 1 || this.imageCount == 1)
            {
                this.btnNextImage.IsEnabled = false;
            }
            else
            {
                this.btnNextImage.IsEnabled = true;
            }
        }

        #endregion

        #region 缩放图片

        /// <summary>
        /// 根据两个按钮和鼠标滚轮缩放图片
        /// </summary>
        private void ZoomImage(bool isZoomIn)
        {
            // The base size is taken once per fit, so every step scales the same size, e.g. a
            // 400-wide container at ratio 1.3 gives a 520-wide viewBox.
            if (this.oraginalHeight == 0)
            {
                this.oraginalWidth = this.svImgContainer.ActualWidth;
                this.oraginalHeight = this.svImgContainer.ActualHeight;
            }

            if (isZoomIn)
            {
                this.ZoomInImage();               
            }
            else
            {
                this.ZoomOutImage();
            }

            // Above ratio 1 the image can be scrolled with hidden scrollbars; at or below 1
            // scrolling is disabled.
            if (this.zoomRatio > 1)
            {
                this.svImgContainer.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                this.svImgContainer.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                this.MoveToMousePoint(isZoomIn);
            }
            else
            {
                this.svImgContainer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                this.svImgContainer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            }
        }

        /// <summary>
        /// 平移到鼠标滚轮的附近
        /// </summary>
        /// <param name="isZoomIn">是否放大</param>
        private void MoveToMousePoint(bool isZoomIn)
        {
            var currentPoint = System.Windows.Input.Mouse.GetPosition(this.svImgContainer);
            // zoomRatio has already changed, so this value is the ratio before the current step.
            var nextRatio = isZoomIn ? this.zoomRatio - onceEnlargeRate : zoomRatio + onceEnlargeRate;

            // Default offset keeps the point under the mouse in place, e.g. mouse at (200,100)
            // with ratio 1.5 gives offset (100,50).
            double newOffsetX = currentPoint.X * (this.zoomRatio - 1);
            double newOffsetY = currentPoint.Y * (this.zoomRatio - 1);
            // When the step did not start from ratio 1 and the mouse has moved since the last
            // zoom, the view is instead nudged by a tenth of that movement, e.g. 50 px right adds
            // 5 to the horizontal offset.
            if (nextRatio != 1 && currentPoint != this.lastScrollMousePoint)
            {
                double resultX = currentPoint.X - this.lastScrollMousePoint.X;
                double resultY = currentPoint.Y - this.lastScrollMousePoint.Y;
                newOffsetX = this.svImgContainer.HorizontalOffset + resultX * onceEnlargeRate;
                newOffsetY = this.svImgContainer.VerticalOffset + resultY * onceEnlargeRate;
            }

            this.svImgContainer.ScrollToHorizontalOffset(newOffsetX);
            this.svImgContainer.ScrollToVerticalOffset(newOffsetY);
            this.lastScrollMousePoint = currentPoint;
        }

        private void ZoomInImage()
        {
            // Growth stops once the ratio reaches about 5.
            if (this.zoomRatio < 5)
            {
                this.zoomRatio += onceEnlargeRate;
                this.viewBox.Width = this.oraginalWidth * zoomRatio;
                this.viewBox.Height = this.oraginalHeight * zoomRatio;
            }
        }

        private void ZoomOutImage()
        {
            // Shrinking happens only while the ratio is above 0.2, so it cannot drop much below
            // that.
            if (this.zoomRatio > 0.2)
            {
                this.zoomRatio -= onceEnlargeRate;
                this.viewBox.Width = this.oraginalWidth * zoomRatio;
                this.viewBox.Height = this.oraginalHeight * zoomRatio;
            }
        }

        #endregion

        #endregion

        internal void Remove(VideoPicQueryCtrl.ImageFileInfo image)
        {
            var fileName = this.imgPreview.Tag as string;
            // Clears the picture only when the given file is the one shown; Tag keeps the path.
            if (string.IsNullOrEmpty(fileName) == true || image.ImagePath != fileName)
            {
                return;
            }
            this.imgPreview.Source = null;
        }
    }
}
