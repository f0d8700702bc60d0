/*
 * Hosts the picture query control and initializes it with the monitored object's view model once
 * InitializeComponent has created it.
 */
using FenroRen.ObjM.VM;
using System.Windows;
using System.Windows.Controls;


namespace SolteVan.Ctrl
{
    /// <summary>
    /// VideoPicQueryWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VideoPicQueryWindow : IsFitWindow
    {
        public VideoPicQueryWindow(ObjMonitoredVM objVM)
        {
            InitializeComponent();
            videoPicQueryCtrl.Init(objVM);
        }
    }
}
