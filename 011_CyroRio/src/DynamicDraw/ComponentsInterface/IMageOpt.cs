/*
 * Defines the option object of an image control, whose FilePath is normalised on assignment, and
 * nests inside it the component that shows an Image element and applies those options. SetOpt
 * reads a file that exists on disk into memory and shows it. For any other path, it downloads the
 * file by name into an images folder under the current directory, points the option at the local
 * copy and shows that. When an image is shown, the surrounding border is made transparent.
 */
using CyroRio.Common;
using CyroRio.ComponentsInterface;
using IsFitDomain.Interface;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DynamicDraw.ComponentsInterface
{
    /// <summary>
    /// 图片控件
    /// </summary>
    public class IMageOpt : BindingOpt
    {
        /// <summary>
        /// 图片控件
        /// </summary>
        public class ImageCtrl : ComponentBase<IMageOpt>
        {
            public ImageCtrl()
            {
                _HasBorder = true;
            }

            public override string BusinessName
            {
                get { return "通用"; }
            }

            public override string TemplateId
            {
                // The value CtrlItem.Id exposes and CtrlDrawManager.Find matches exactly,
                // including the space and letter case.
                get { return "Common IMage"; }
            }

            public override bool CanDrag
            {
                get { return true; }
            }

            public override string Catalog
            {
                get { return "通用控件"; }
            }

            public override string CtrlName
            {
                get { return "图片显示控件"; }
            }

            public override System.Windows.Size DefaultSize
            {
                get
                {
                    // Fixed at 100 by 100; the setter ignores assignments.
                    return new System.Windows.Size(100, 100);
                }
                set
                {
                }
            }

            public override System.Windows.Media.ImageSource Image
            {
                // The icon is fetched through LoadBmp on every read.
                get { return LoadBmp("Resources/images/pic.png", "CyroRio"); }
            }

            protected override void SetOpt(IMageOpt opt, FrameworkElement element, Border border)
            {
                // Runs only for an Image element with a non-empty path. A path that does not exist
                // on disk is downloaded into the local images folder instead.
                if (element is System.Windows.Controls.Image && opt != null && !string.IsNullOrEmpty(opt.FilePath))
                {
                    System.Windows.Controls.Image uc = element as System.Windows.Controls.Image;
                    if (!string.IsNullOrEmpty(opt.FilePath))
                    {
                        //本地路径
                        if (File.Exists(opt.FilePath))
                        {
                            // The whole file is read into a byte array and the file stream is
                            // closed before decoding, so the shown image does not hold the file
                            // open.
                            FileStream fs = new FileStream(opt.FilePath, FileMode.Open, FileAccess.Read);
                            byte[] byImage = new byte[fs.Length];
                            fs.Read(byImage, 0, byImage.Length);
                            fs.Close();

                            // 创建贴图
                            MemoryStream ms = new MemoryStream(byImage);
                            BitmapImage b = new BitmapImage();
                            b.BeginInit();
                            // OnLoad makes EndInit decode the whole stream at once, which is what
                            // allows the memory stream to be closed right after.
                            b.CacheOption = BitmapCacheOption.OnLoad;
                            b.StreamSource = ms;
                            b.EndInit();
                            ms.Close();

                            uc.Source = b;
                            if (border != null)
                            {
                                border.Background = new SolidColorBrush(Colors.Transparent);
                            }
                        }
                        else//说明不是本地路径，是相对路径
                        {
                            // Example: a FilePath of D:\pics\a.png that is missing locally gives
                            // tempfile <current dir>\images\a.png, and the download asks for a.png
                            // by file name only.
                            string tempfile = System.IO.Directory.GetCurrentDirectory() + "\\images\\" + System.IO.Path.GetFileName(opt.FilePath);
                            var jsFile = FenroRen.Files.FilesManager.Instance.DownloadFile(System.IO.Path.GetFileName(opt.FilePath), tempfile);
                            // Only a non-empty download changes anything. The option's path then
                            // becomes the local copy, passed through the FilePath setter, and the
                            // image is loaded from it by URI. An empty download leaves the element
                            // and border as they were.
                            if (jsFile.fileBytes.GetLength(0) > 0)
                            {
                                opt.FilePath = tempfile;
                                uc.Source = new BitmapImage(new System.Uri(tempfile));
                                if (border != null)
                                {
                                    border.Background = new SolidColorBrush(Colors.Transparent);
                                }
                            }
                        }
                    }
                    else
                    {
                        border.Background = new SolidColorBrush(Colors.Gray);
                    }
                }
            }

            protected override System.Windows.FrameworkElement ElementCloneImpl()
            {
                // Each clone is a new, empty Image with no source until SetOpt sets one.
                return new System.Windows.Controls.Image();
            }
        }
        private string _FilePath;
        /// <summary>
        /// 文件路径
        /// </summary>
        [FileFilter("图片文件|*.jpg;*.bmp*;*.png|All files(*.*)|*.*")]
        [Editor(typeof(FileEditor), typeof(FileEditor))]
        public string FilePath
        {
            get { return _FilePath; }
            set 
            {
               // The stored value is the result of ComFunction.GetRunImagePath, not the raw input,
               // so reading FilePath back can give a different string than was assigned.
               _FilePath = ComFunction.GetRunImagePath(value);                
            }
        }
    }
}
