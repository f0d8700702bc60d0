/*
 * Code-behind for a WPF user control whose visual tree is built from its XAML markup.
 */
namespace EasyBusiness {
    using SolteVan.Ctrl;
    using IsFitVideo;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// SceneTreeCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class SceneTreeCtrl : UserControl {
        public SceneTreeCtrl() {
            this.InitializeComponent();
        }
    }
}
