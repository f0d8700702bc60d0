/*
 * Header of the login window: on load it shows a logo and a background image from the images
 * folder, and it exposes company name, title texts and an icon for binding. Each image is decoded
 * fully into memory on first use, stored in ClientCache.ImageSourceCache under its relative path,
 * and frozen; later loads reuse the cached image. A missing file leaves the default look.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using TelsaFen.Common;
using TelsaFen.Files;
using SolteVan.Helper;
using SolteVan.Windows;

namespace SolteVan
{
    /// <summary>
    /// EasyLoginTopCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class EasyLoginTopCtrl : UserControl
    {
        public EasyLoginTopCtrl()
        {
            InitializeComponent();
            // Loaded can fire again after the control is unloaded, and both loaders then rerun and
            // are served from the cache.
            this.Loaded += new RoutedEventHandler(EasyLoginTopCtrl_Loaded);
        }

        void EasyLoginTopCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            Loadlogo();
            Loadbackground();
        }

        private void Loadbackground()
        {
            var bgPath = "images\\Login_picture_bg.png";
            // The check uses the path under the current directory, and the FileStream below opens
            // the relative path, which resolves against that same directory.
            var param = System.IO.Path.Combine(Environment.CurrentDirectory, bgPath);
            if (File.Exists(param))
            {
                var source = ClientCache.ImageSourceCache.Get(bgPath);
                if (source == null)
                {
                    // OnLoad decodes the whole image during EndInit, so the stream can close at
                    // the end of the using block; FileShare.ReadWrite allows opening while another
                    // process has the file open for writing.
                    using (Stream stream = new FileStream(bgPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        source = new BitmapImage();
                        source.BeginInit();
                        source.CacheOption = BitmapCacheOption.OnLoad;
                        source.StreamSource = stream;
                        source.EndInit();
                    }
                    ClientCache.ImageSourceCache.Add(bgPath, source);
                }

                // Uniform stretch keeps the aspect ratio, leaving empty bands when the control's
                // shape differs.
                var imgBrush = new ImageBrush
                {
                    ImageSource = source,
                    Stretch = Stretch.Uniform
                };
                this.Background = imgBrush;

                // Freezing makes the cached image unchangeable and usable from other threads; it
                // happens after the first use.
                if (source != null && source.CanFreeze)
                {
                    source.Freeze();
                }
            }
        }

        /// <summary>
        /// 加载图标
        /// </summary>
        private void Loadlogo()
        {
            var logoPath = "images\\logo.png";
            var param = System.IO.Path.Combine(Environment.CurrentDirectory, logoPath);
            if (File.Exists(param))
            {
                var source = ClientCache.ImageSourceCache.Get(logoPath);
                if (source == null)
                {
                    using (Stream stream = new FileStream(logoPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        source = new BitmapImage();
                        source.BeginInit();
                        source.CacheOption = BitmapCacheOption.OnLoad;
                        source.StreamSource = stream;
                        source.EndInit();
                    }
                    ClientCache.ImageSourceCache.Add(logoPath, source);
                }
                // The logo is fixed at 64 by 64 whatever the file's size.
                this.logo.Width = 64;
                this.logo.Height = 64;
                this.logo.Source = source;

                if (source != null && source.CanFreeze)
                {
                    source.Freeze();
                }
            }
        }



        /// <summary>
        /// The default comes from LoginProperty.CompanyName, read once when the property is
        /// registered.
        /// </summary>
        public string CompanyName
        {
            get { return (string)GetValue(CompanyNameProperty); }
            set { SetValue(CompanyNameProperty, value); }
        }
        // Using a DependencyProperty as the backing store for CompanyName.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CompanyNameProperty =
            DependencyProperty.Register("CompanyName", typeof(string), typeof(EasyLoginTopCtrl), new PropertyMetadata(LoginProperty.CompanyName));

        public string LoginTitle
        {
            get { return (string)GetValue(LoginTitleProperty); }
            set { SetValue(LoginTitleProperty, value); }
        }
        // Using a DependencyProperty as the backing store for LoginTitle.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty LoginTitleProperty =
            DependencyProperty.Register("LoginTitle", typeof(string), typeof(EasyLoginTopCtrl), new PropertyMetadata(LoginProperty.LoginTitle));



        /// <summary>
        /// Defaults to LoginTitle with every space removed, so "User Login" would become
        /// "UserLogin"; the default is fixed when the type initializes.
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        // Using a DependencyProperty as the backing store for Title.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(EasyLoginTopCtrl), new PropertyMetadata(LoginProperty.LoginTitle.Replace(" ", "")));


        /// <summary>
        /// Has no setter and no change notification; it reads LoginProperty.LoginIconUri on every
        /// get.
        /// </summary>
        public string LoginIcon
        {
            get
            {

                return LoginProperty.LoginIconUri;
            }

        }
    }
}
