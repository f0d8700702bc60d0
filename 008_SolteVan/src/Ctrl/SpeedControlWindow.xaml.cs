/*
 * Speech settings dialog that edits the object returned by SerializableObject.Clone of
 * SpeechSetting.Setting, so edits stay local until confirmed, while its log list shows the live
 * SpeechEventTexts of the global settings. Confirm stops recognition, saves the edited settings
 * and restarts only if recognition is enabled. Other buttons restart or stop recognition with the
 * saved settings, or preview voice rate and gender from the unsaved ones, and the checkbox
 * handlers tie voice answer to recognition and toggle every command at once.
 */
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using TelsaFen.Common;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// SpeedControlWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SpeedControlWindow : IsFitWindow
    {
        public SpeedControlWindow()
        {
            InitializeComponent();
            cmbLanguage.ItemsSource = ReflexHelper.GetEnumCustomNames(typeof(SpeechLanguage));
            cmbPlayVoice.ItemsSource = ReflexHelper.GetEnumCustomNames(typeof(PlayVoiceGender));
            //加载语音信息
            SpeechSetting setting = TelsaFen.Common.SerializableObject.Clone<SpeechSetting>(SpeechSetting.Setting);
            // Sorted by UI name then action so the grid groups rows by screen; only the edited
            // settings' list is reordered.
            setting.Commands = setting.Commands.OrderBy(item => item.ControlUI).ThenBy(item => item.CommandAction).ToList();
            this.DataContext = setting;

            // Bound to the global settings, not the edited ones, so it shows what
            // SpeechRecognition logs.
            lstText.ItemsSource = SpeechSetting.Setting.SpeechEventTexts;
        }

        private void chkOpenSpeech_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chkBox = e.Source as CheckBox;
            if (chkBox != null)
            {
                // Answering needs recognition: unchecking clears and disables the answer box,
                // while checking only re-enables it and leaves it unchecked.
                if (chkBox.IsChecked == true)
                {
                    chkVoiceAnswer.IsEnabled = true;
                }
                else
                {
                    chkVoiceAnswer.IsChecked = false;
                    chkVoiceAnswer.IsEnabled = false;
                }
            }
        }

        private void chkCheckAll_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chkBox = e.Source as CheckBox;
            if (chkBox != null)
            {
                // Sets IsCommand on every command in the edited settings, and the caption then
                // names the opposite action.
                SetCommandChecked(chkBox.IsChecked.Value);
                if (chkBox.IsChecked.Value)
                {
                    chkBox.Content = TelsaFen.Common.IsFitLanguageService.GetString("LNG_Close");
                }
                else
                {
                    chkBox.Content = TelsaFen.Common.IsFitLanguageService.GetString("LNG_Open");
                }
                gridCommands.UpdateLayout();
            }
        }

        private void btnStartSpeech_Click(object sender, RoutedEventArgs e)
        {
            if (Windows.MsgBox.Question(TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey205")) == MessageBoxResult.Yes)
            {
                // Start re-reads the saved settings, so unsaved edits in this window are not used;
                // ItemsSource is re-assigned to show the log of the settings object as it stands
                // after the restart.
                SpeechRecognition.Stop();
                SpeechRecognition.Start();
                lstText.ItemsSource = SpeechSetting.Setting.SpeechEventTexts;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (Windows.MsgBox.Question(TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey206")) == MessageBoxResult.Yes)
            {
                SpeechRecognition.Stop();
                lstText.ItemsSource = SpeechSetting.Setting.SpeechEventTexts;
            }
        }

        private void btnVoiceSpeeckTest_Click(object sender, RoutedEventArgs e)
        {
            SpeechSetting setting = this.DataContext as SpeechSetting;
            // The preview uses the window's unsaved rate, cast to int, and its unsaved gender.
            VoicePlay.VoiceRateTest((int)setting.SpeechRate, setting.PlayVoiceGender, TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey207"));
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            if (Windows.MsgBox.Question(TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey208")) == MessageBoxResult.Yes)
            {
                SpeechSetting setting = this.DataContext as SpeechSetting;
                if (setting != null)
                {
                    SpeechRecognition.Stop();//先关闭，不管原来状态是否为启用，只要关闭后再启用就是使配置生效
                    // Saved before Start so SpeechSetting.Read inside Start picks up the new
                    // values.
                    SpeechSetting.Save(setting);
                    if (setting.OpenSpeechRecognize)
                    {
                        SpeechRecognition.Start();
                    }
                    lstText.ItemsSource = SpeechSetting.Setting.SpeechEventTexts;
                    Windows.MsgBox.Information(TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey209"));
                    this.DialogResult = true;
                }
            }            
        }

        private void gridCommands_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            if (e.Row != null)
            {
                // GetIndex is zero-based, so the first row is labelled "1".
                e.Row.Header = (e.Row.GetIndex() + 1).ToString();
            }
        }

        private void SetCommandChecked(bool bIsChecked)
        {
            SpeechSetting setting = this.DataContext as SpeechSetting;
            if (setting != null)
            {
                foreach (var item in setting.Commands)
                {
                    item.IsCommand = bIsChecked;
                }
            }
        }
    }
}
