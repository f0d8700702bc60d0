/*
 * Hosts the video file query control and passes the monitored object's view model to its Init once
 * InitializeComponent has created it.
 */
using FenroRen.ObjM.VM;
using System.Windows;
using System.Windows.Controls;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// VideoFileQueryWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VideoFileQueryWindow : IsFitWindow
    {
        public VideoFileQueryWindow(ObjMonitoredVM objVM)
        {
            InitializeComponent();
            this.videoFileQueryCtrl.Init(objVM);
        }
    }
}
