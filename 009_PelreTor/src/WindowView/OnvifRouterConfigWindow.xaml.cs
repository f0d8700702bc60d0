/*
 * Lets the user assign two entries from a shared list of ONVIF video router records to two profile
 * slots, shows each choice in a text box, and saves both with the fixed tokens "Profile_1" and
 * "Profile_2". The constructor stores the list and the starting choices, then fills both text
 * boxes. Each slot's button opens a selection dialog with the list, the other slot's current entry
 * (read from its text box Tag) and the slot's token. Confirm rejects two entries with the same
 * serialId, asks the user, then saves slot 1 before slot 2.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using FenroRen.ManagerBase;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using TelsaFen.Common;
using SolteVan.Ctrl;
using SolteVan.Windows;
using GARNOVIA.Common;

namespace PelreTor.WindowView
{
    public partial class OnvifRouterConfigWindow: IsFitWindow
    {
        /// <summary>
        /// Candidate entries, handed unchanged to every selection dialog this window opens.
        /// </summary>
        private List<JsVideoOnvifRouter> lstVideoOnvifRouter;
        public JsVideoOnvifRouter ConfigVideoProfile1 { get; set; }
        public JsVideoOnvifRouter ConfigVideoProfile2 { get; set; }
        public OnvifRouterConfigWindow()
        {
            InitializeComponent();
        }

        public OnvifRouterConfigWindow(List<JsVideoOnvifRouter> lstVideoOnvifRouter,JsVideoOnvifRouter configVideoProfle1, JsVideoOnvifRouter configVideoProfle2)
            :this()
        {
            InitializeComponent();
            this.lstVideoOnvifRouter = lstVideoOnvifRouter;
            this.ConfigVideoProfile1 = configVideoProfle1;
            this.ConfigVideoProfile2 = configVideoProfle2;
            // SetVideoProfle ignores a null entry, so an empty slot leaves its text box as the
            // XAML defines it.
            SetVideoProfle(txtProfile1Cfg, ConfigVideoProfile1);
            SetVideoProfle(txtProfile2Cfg, ConfigVideoProfile2);
        }

        private void btnProfile1Cfg_Click(object sender, RoutedEventArgs e)
        {
            string videoProfileToken = "Profile_1";
            // The Tag holds the entry last shown in the other slot, so the selection dialog can
            // know what is already taken.
            JsVideoOnvifRouter videoProfle2 = txtProfile2Cfg.Tag as JsVideoOnvifRouter;
            OnvifRouterSelectWindow window = new OnvifRouterSelectWindow(lstVideoOnvifRouter, videoProfle2,videoProfileToken);
            // Only a true dialog result takes the selection; cancelling keeps the slot's previous
            // entry and text.
            if (window.ShowDialogEx(true) == true)
            {
                ConfigVideoProfile1 = window.ConfigVideoProfile;
                SetVideoProfle(txtProfile1Cfg,ConfigVideoProfile1);
            }
        }

        private void btnProfile2Cfg_Click(object sender, RoutedEventArgs e)
        {
            string videoProfileToken = "Profile_2";
            JsVideoOnvifRouter videoProfle1 = txtProfile1Cfg.Tag as JsVideoOnvifRouter;
            OnvifRouterSelectWindow window = new OnvifRouterSelectWindow(lstVideoOnvifRouter, videoProfle1,videoProfileToken);
            if (window.ShowDialogEx(true) == true)
            {
                ConfigVideoProfile2 = window.ConfigVideoProfile;
                SetVideoProfle(txtProfile2Cfg, ConfigVideoProfile2);
            }
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // Both slots must point at different records, compared by serialId; on a match the
            // window stays open after the tip.
            if (ConfigVideoProfile1.serialId == ConfigVideoProfile2.serialId)
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_ProfileRepeat"));
                return;
            }
            if (MsgBox.Question(IsFitLanguageService.GetString("LNG_ConfirmSaveProfileConfig")) != MessageBoxResult.Yes) return;
            // The snapshot keeps the old token so it can be put back if the save fails. For
            // example, a token "X" becomes "Profile_1", the save fails, and the token returns to
            // "X".
            JsVideoOnvifRouter tempProfile1 = SerializableObject.Clone<JsVideoOnvifRouter>(ConfigVideoProfile1);
            ConfigVideoProfile1.videoProfileToken = "Profile_1";
            if (ObjCfgManager.Instance.SaveResourceInfo(ConfigVideoProfile1) == false)
            {
                ConfigVideoProfile1.videoProfileToken = tempProfile1.videoProfileToken;
                MsgBox.Error(IsFitLanguageService.GetString("LNG_SaveProfileconfigFailed"));
                return;
            }
            // If this second save fails, slot 1 is already saved with "Profile_1"; only slot 2's
            // token is rolled back.
            JsVideoOnvifRouter tempProfile2 = SerializableObject.Clone<JsVideoOnvifRouter>(ConfigVideoProfile2);
            ConfigVideoProfile2.videoProfileToken = "Profile_2";
            if (ObjCfgManager.Instance.SaveResourceInfo(ConfigVideoProfile2) == false)
            {
                ConfigVideoProfile2.videoProfileToken = tempProfile2.videoProfileToken;
                MsgBox.Error(IsFitLanguageService.GetString("LNG_SaveProfileconfigFailed"));
                return;
            }
            // Reached only after both saves succeed; setting DialogResult closes the window and
            // returns true to the caller.
            this.DialogResult = true;
        }

        /// <summary>
        /// Stores the entry in the Tag and shows "(profileInDev)rtsp", or the rtsp value alone when
        /// profileInDev is empty; profileInDev "P1" and rtsp "R" give "(P1)R".
        /// </summary>
        private void SetVideoProfle(TextBox txtProfleCfg, JsVideoOnvifRouter videoOnvifRouter)
        {
            if (videoOnvifRouter != null)
            {
                txtProfleCfg.Tag = videoOnvifRouter;
                if (!string.IsNullOrEmpty(videoOnvifRouter.profileInDev))
                {
                    txtProfleCfg.Text = string.Format("({0}){1}",videoOnvifRouter.profileInDev,videoOnvifRouter.rtsp);
                }
                else
                {
                    txtProfleCfg.Text = videoOnvifRouter.rtsp;
                }
            }
        }
    }
}
