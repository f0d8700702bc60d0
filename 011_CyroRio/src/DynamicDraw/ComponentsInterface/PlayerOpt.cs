/*
 * Defines a media player control and its options. The option object carries a file path, and the
 * component plays it in a MediaElement that is started by code and restarts itself whenever
 * playback ends, so a clip loops.
 */
using CyroRio.ComponentsInterface;
using IsFitDomain.Interface;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace DynamicDraw.ComponentsInterface
{
    public class PlayerOpt : BindingOpt
    {
        /// <summary>
        /// 媒体文件路径
        /// </summary>
        [FileFilter("多媒体文件(*.avi)|*.avi|All Files(*.*)|*.*")]
        [Editor(typeof(FileEditor), typeof(FileEditor))]
        public string FilePath { get; set; }
        
        
    }

    /// <summary>
    /// MediaElement实现
    /// </summary>
    public class MediaPlayer : ComponentBase<PlayerOpt>
    {

        public MediaPlayer()
        {
            _HasBorder = true;
        }
        public override string BusinessName
        {
            get { return "通用"; }
        }


        public override string TemplateId
        {
            get { return "Common MediaPlayer"; }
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
            get { return "多媒体控件"; }
        }

        public override System.Windows.Size DefaultSize
        {
            get
            {
                return new System.Windows.Size(100, 100);
            }
            set
            {
            }
        }

        public override System.Windows.Media.ImageSource Image
        {
            get { return LoadBmp("Resources/images/ms.png", "CyroRio"); }
        }

        protected override void SetOpt(PlayerOpt opt, FrameworkElement element, Border border)
        {
            // Nothing is set without an option object and a non-empty path.
            if (null == opt || string.IsNullOrEmpty(opt.FilePath))
            { return; }

            if (element is MediaElement)
            {
                MediaElement player = element as MediaElement;
                // The options are kept as DataContext so the MediaEnded handler can read them
                // back.
                player.DataContext = opt;
                // new Uri(string) needs an absolute path; a relative FilePath throws
                // UriFormatException.
                player.Source = new Uri(opt.FilePath);
                // Play is needed because LoadedBehavior is Manual, which leaves playback to method
                // calls.
                player.Play();
            }
        }

        protected override FrameworkElement ElementCloneImpl()
        {
            var player = new System.Windows.Controls.MediaElement();
            //指定媒体被加载时，会发生什么。设置为Play，则自动播放。
            player.LoadedBehavior = MediaState.Manual;
            player.MediaEnded += (playerSender, e) =>
            {
                if (player != null && player.Source != null)
                {
                    PlayerOpt opt = player.DataContext as PlayerOpt;
                    // Rewinds to 1 ms and plays again, so the clip loops; the Play call below runs
                    // even when no source is set.
                    player.Position = TimeSpan.FromMilliseconds(1);
                    if (opt != null)
                    {
                    }
                }

                player.Play();
            };
            return player;
        }
    }
}
