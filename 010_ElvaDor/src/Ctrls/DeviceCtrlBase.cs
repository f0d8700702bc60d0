/*
 * Abstract designer-control template for controls bound to a monitored device; it only passes
 * template id, name and icon to ElvaDorCtrlBase.
 */
using System.Windows;

namespace ElvaDor.Ctrls
{
    /// <summary>
    /// 绑定监控对象（设备）的设计器控件模板
    /// </summary>
    public abstract class DeviceCtrlBase<TOpt, TElement> : ElvaDorCtrlBase<TOpt>
        where TOpt : DeviceBaseOpt, new()
        where TElement : FrameworkElement
    {
        protected DeviceCtrlBase(string templateId, string ctrlName, string imageName)
            : base(templateId, ctrlName, imageName)
        {
        }
    }
}
