/*
 * A user control whose device type combo box lists templates of the same type as the shown device.
 * RefreshTreeData loads that list and selects the current template. When the user then picks
 * another template, its Id is written into the held TemplateOption and DeviceTypeChange is raised.
 * Focus events from the inputs are raised again with this control as the sender.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenroRen.Template.Model;
using PelreTor.Manager;
using PelreTor.Model;

namespace PelreTor.Ctrl
{
    /// <summary>
    /// 设备基本信息：名称、设备类型（模板）、行业ID、厂商与通道数，数据上下文为 TemplateOption
    /// </summary>
    public partial class DeviceBaseInfoEasy : UserControl
    {
        private TemplateOption option;

        public DeviceBaseInfoEasy()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 输入框获得焦点，发送者为本控件，源为该输入框（其 Tag 为字段名）
        /// </summary>
        public event RoutedEventHandler CtrlGotFocus;

        /// <summary>
        /// 选择了另一个设备类型
        /// </summary>
        public event EventHandler<CustomEventArgs> DeviceTypeChange;

        /// <summary>
        /// 设备类型列表为与该设备同类的模板，并选中其当前模板
        /// </summary>
        public void RefreshTreeData(TemplateOption templateOption)
        {
            // Clearing option first keeps the SelectionChanged fired by setting ItemsSource and
            // SelectedItem below from writing back to the option or raising DeviceTypeChange.
            option = null;
            TEMPLATETYPE type = templateOption.ObjMonitored.Template.Type;
            cbtSelectDeviceType.ItemsSource = ConfigManager.Instance.TemplatesObj.Where(item => item.Type == type).ToList();
            cbtSelectDeviceType.SelectedItem = ConfigManager.Instance.TemplatesObj.FirstOrDefault(item => item.Id == templateOption.TemplateId);
            option = templateOption;
        }

        private void cbtSelectDeviceType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ObjTemplate template = cbtSelectDeviceType.SelectedItem as ObjTemplate;
            // A null selection, such as after the list is replaced, is ignored.
            if (option != null && template != null)
            {
                option.TemplateId = template.Id;
                if (DeviceTypeChange != null)
                {
                    DeviceTypeChange(this, new CustomEventArgs());
                }
            }
        }

        private void Ctrl_GotFocus(object sender, RoutedEventArgs e)
        {
            if (CtrlGotFocus != null)
            {
                CtrlGotFocus(this, e);
            }
        }
    }
}
