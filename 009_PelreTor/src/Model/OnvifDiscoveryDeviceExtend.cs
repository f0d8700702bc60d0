/*
 * Carries the parent node, login and template shared by a batch of new devices. clone makes a
 * shallow MemberwiseClone, so the clone shares the same DeviceTemplate object.
 */
using FenroRen.Template.Model;

namespace PelreTor.Model
{
    /// <summary>
    /// 批量添加搜索到的设备时共用的信息：父节点、登录用户与模板
    /// </summary>
    public class OnvifDiscoveryDeviceExtend
    {
        public ObjTemplate DeviceTemplate { get; set; }

        /// <summary>
        /// 新设备所属的父节点 Id
        /// </summary>
        public string ParentId { get; set; }

        public string userName { get; set; }

        public string pswd { get; set; }

        public OnvifDiscoveryDeviceExtend clone()
        {
            return (OnvifDiscoveryDeviceExtend)MemberwiseClone();
        }
    }
}
