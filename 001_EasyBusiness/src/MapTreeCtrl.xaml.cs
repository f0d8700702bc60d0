/*
 * User control holding the area tree and its edit buttons. The two properties pass straight
 * through to the IsEnabled state of the change-map and save buttons, so callers can switch those
 * buttons on and off without reaching into the XAML elements.
 */
using System.Windows.Controls;

namespace EasyBusiness
{
    /// <summary>
    /// 地图的区域树：搜索框、树和编辑按钮（编辑 / 选择地图、保存、取消），命令来自 MapVM
    /// </summary>
    public partial class MapTreeCtrl : UserControl
    {
        public MapTreeCtrl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 选择地图按钮是否可用
        /// </summary>
        public bool ChangeMapPicIsenable
        {
            get { return btnChangeMapPic.IsEnabled; }
            set { btnChangeMapPic.IsEnabled = value; }
        }

        /// <summary>
        /// 保存按钮是否可用
        /// </summary>
        public bool SaveEditPanelIsenable
        {
            get { return btnSaveEditPanel.IsEnabled; }
            set { btnSaveEditPanel.IsEnabled = value; }
        }
    }
}
