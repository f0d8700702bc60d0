/*
 * Builds the alarm settings tab control: after loading its XAML it sets Path before calling
 * InitCtrl, then places the tab strip on the left.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using SolteVan.Ctrl;

namespace NorvoNix.UI
{
    /// <summary>
    /// AlarmTabCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class AlarmTabCtrl : SettingCtrl
    {
        public AlarmTabCtrl()
        {
            InitializeComponent();

            this.Path = "/Easy/AlarmSetting/Register";
            this.InitCtrl();

            this.tab.TabStripPlacement = Dock.Left;
        }
    }
}
