/*
 * Lets the user pick a device template, fill in its details and add it under a parent. Each
 * template selection builds a fresh ObjRelation and binds it to the config control. Confirming
 * validates it, copies the NVR channel count into the gateway properties, and calls
 * ConfigManager.AddMonitored. On success it refreshes relations and closes with DialogResult true.
 * Template lists come from configInfo, filtered by kind and type limit, taken either from the
 * supplied template or from the device-kind selector.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenroRen.ObjM.Model;
using FenroRen.Template.Model;
using PelreTor.Manager;
using PelreTor.Model;
using SolteVan.Ctrl;
using SolteVan.Windows;
using TelsaFen.Common;

namespace PelreTor.TempSelect
{
    /// <summary>
    /// 新建设备：选择设备种类与模板，填写设备信息后添加到父设备下
    /// </summary>
    public partial class DeviceWindowNew : IsFitWindow
    {
        private readonly ObjMonitored parent;

        /// <summary>
        /// Rebuilt on every template selection, so edits made for an earlier template are dropped.
        /// It stays null until some template is selected, which btnConfirm_Click checks.
        /// </summary>
        private ObjRelation newRelation;

        /// <param name="template">指定的模板（如录像器下的通道），为 null 时按所选设备种类列出模板</param>
        /// <param name="parent">父设备，为 null 时添加到根下</param>
        /// <param name="typeLimit">指定模板时可选模板的类别（Catalog）</param>
        public DeviceWindowNew(ObjTemplate template, ObjMonitored parent, string typeLimit = "-1")
        {
            InitializeComponent();
            this.parent = parent;
            if (template != null)
            {
                ctrlDeviceKind.Visibility = Visibility.Collapsed;
                // With a fixed template the kind selector is hidden and the list uses that
                // template's own type.
                ListTemplates((int)template.Type, typeLimit);
                cmbTemplates.SelectedItem = template;
            }
            else
            {
                ListTemplates(ctrlDeviceKind.KindSel, ctrlDeviceKind.DevTypeLimit);
            }
        }

        private void ListTemplates(int kind, string typeLimit)
        {
            configInfo.Instance.SetFromTemplatesObj(kind, typeLimit);
            List<ObjTemplate> templates = configInfo.Instance.GetFromTemplatesObj.Distinct().ToList();
            cmbTemplates.ItemsSource = templates;
            // Selecting index 0 fires SelectionChanged, which creates newRelation. An empty list
            // selects nothing and leaves newRelation as it was.
            cmbTemplates.SelectedIndex = templates.Count > 0 ? 0 : -1;
        }

        private void ctrlDeviceKind_Checked(object sender, RoutedEventArgs e)
        {
            // Ignored before the control has loaded, because the constructor already listed
            // templates for the initial kind.
            if (ctrlDeviceKind.IsLoaded)
            {
                ListTemplates(ctrlDeviceKind.KindSel, ctrlDeviceKind.DevTypeLimit);
            }
        }

        private void cmbTemplates_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ObjTemplate template = cmbTemplates.SelectedItem as ObjTemplate;
            if (template == null)
            {
                return;
            }
            newRelation = new ObjRelation(template, ConfigManager.Instance.CurrentViewName, parent == null ? "1" : parent.Id);
            ctrlDeviceConfigInfo.BindData(newRelation, true);
            ctrlDeviceConfigInfo.ctrlDeviceBaseInfoEasy.DataContext = newRelation.BasicProperty;
            ctrlDeviceConfigInfo.ctrlDeviceBaseInfoEasy.RefreshTreeData(newRelation.BasicProperty);
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            if (newRelation == null)
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_ChoseDeviceType"));
                return;
            }
            if (!ctrlDeviceConfigInfo.Validate())
            {
                return;
            }
            int channels;
            // Runs only when a gateway part exists and ChannelNumber_NVR parses as an integer;
            // otherwise Channelcnt keeps its value.
            if (newRelation.GatewayProperty != null && int.TryParse(newRelation.BasicProperty.ChannelNumber_NVR, out channels))
            {
                newRelation.GatewayProperty.Channelcnt = channels;
            }
            string objId;
            var error = ConfigManager.Instance.AddMonitored(newRelation, 1, out objId);
            if (error != null)
            {
                MsgBox.Error(IsFitLanguageService.GetString("LNG_AddFialed") + error.ErrMessage);
                return;
            }
            ConfigManager.Instance.RefreshRelation();
            this.DialogResult = true;
        }
    }
}
