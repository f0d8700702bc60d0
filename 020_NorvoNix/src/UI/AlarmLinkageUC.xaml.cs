/*
 * User control for alarm linkage; its code-behind only loads the XAML layout and is hidden from
 * design-time toolboxes.
 */
using System.Windows;
using System.Windows.Controls;

namespace NorvoNix.UI
{
    /// <summary>
    /// AlarmLinkageUC.xaml 的交互逻辑
    /// </summary>
        [System.ComponentModel.DesignTimeVisible(false)]
    public partial class AlarmLinkageUC : UserControl
    {
        public AlarmLinkageUC()
        {
            InitializeComponent();
        }
    }
}
