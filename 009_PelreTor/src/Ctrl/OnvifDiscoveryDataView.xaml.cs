/*
 * Collects the settings shared by all discovered devices being added: the parent area and the
 * login user. The constructor fills the parent list with every area node in the configuration tree
 * and preselects the current relation when it is an area. It then binds the controls to
 * DeviceExtendInfo, which CheckValidate checks before the caller uses it.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using PelreTor.Manager;
using PelreTor.Model;
using SolteVan.Ctrl;
using TelsaFen.Common;

namespace PelreTor.Ctrl
{
    /// <summary>
    /// 添加搜索到的设备时共用的信息：父节点（区域）与登录用户
    /// </summary>
    public partial class OnvifDiscoveryDataView : UserControl
    {
        public OnvifDiscoveryDataView()
        {
            InitializeComponent();
            DeviceExtendInfo = new OnvifDiscoveryDeviceExtend();
            List<ObjRelation> areas = new List<ObjRelation>();
            AddAreas(ConfigManager.Instance.ViewRelations, areas);
            cmbParent.ItemsSource = areas;
            ObjRelation current = ConfigManager.Instance.CurrentRelation;
            // A current node that is not an area leaves ParentId unset, so the user must pick a
            // parent before CheckValidate passes.
            if (current != null && current.Monitored.Template.IsArea)
            {
                DeviceExtendInfo.ParentId = current.Id;
            }
            DataContext = DeviceExtendInfo;
        }

        public OnvifDiscoveryDeviceExtend DeviceExtendInfo { get; private set; }

        /// <summary>
        /// 必须选择父节点并填写用户名
        /// </summary>
        public bool CheckValidate()
        {
            if (string.IsNullOrEmpty(DeviceExtendInfo.ParentId))
            {
                cmbParent.Tips(IsFitLanguageService.GetString("LNG_SelectDeviceParentNode"));
                return false;
            }
            if (string.IsNullOrEmpty(DeviceExtendInfo.userName))
            {
                txtUserName.Tips(IsFitLanguageService.GetString("LNG_UserNameCannotEmpty"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Walks depth first with each parent before its children, so sub-areas follow their area
        /// in the list; children of non-area nodes are searched too.
        /// </summary>
        private static void AddAreas(IEnumerable<ObjRelation> relations, List<ObjRelation> areas)
        {
            foreach (ObjRelation relation in relations)
            {
                if (relation.Monitored.Template.IsArea)
                {
                    areas.Add(relation);
                }
                AddAreas(relation.Children.Values, areas);
            }
        }
    }
}
