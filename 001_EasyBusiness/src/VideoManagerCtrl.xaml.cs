/*
 * Code-behind for a WPF user control whose layout is defined in XAML.
 */
namespace EasyBusiness {
    using SolteVan.Ctrl;
    using TelsaFen.Common;
    using IsFitDomain.Model;
    using IsFitVideo;
    using Newtonsoft.Json;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// VideoManagerCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class VideoManagerCtrl : UserControl {
        public VideoManagerCtrl() {
            // Creates the XAML-defined elements before the control is used.
            this.InitializeComponent();
        }
    }
}
