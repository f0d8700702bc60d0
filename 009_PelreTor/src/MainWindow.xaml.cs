/*
 * Shell window that applies the "Black" skin, hides the template menu entry, and on load checks
 * the first visible menu radio button so the matching view is placed in grdContent. It also shows
 * the server address, port and a file-date stamp, asks before closing, and ends the process once
 * closed.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SolteVan.Helper;
using FenroRen.CFG;
using System.IO;
using System.Reflection;
using PelreTor.Ctrl;
using SolteVan.Windows;
using SolteVan.Ctrl;
using TelsaFen.Common;

namespace PelreTor
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : IsFitWindow
    {
        public MainWindow()
        {
            InitializeComponent();
            GarnoViaAppSkin.ApplySkin("Black");

            rbTemplate.Visibility = Visibility.Collapsed;
            this.Loaded += (sender, e) =>
            {
                this.CheckFirstVisibleMenu();

                // The shown version is the assembly file's last write time formatted as yyyyMMdd,
                // not an assembly version number.
                var version = File.GetLastWriteTime(this.GetType().Assembly.Location).ToString("yyyyMMdd");
                tbkServerInfo.Text = string.Format(IsFitLanguageService.GetString("LNG_LoginSerInfo"), ParamManager.SERVER_IP, ParamManager.SERVER_PORT, version);
            };
        }

        /// <summary>
        /// Reads e.Source so one handler can serve every menu radio button; unchecked or untagged
        /// buttons are ignored.
        /// </summary>
        private void spMenu_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rbtn = e.Source as RadioButton;
            if (rbtn != null && rbtn.IsChecked == true)
            {
                if (rbtn.Tag != null)
                {
                    string tagName = rbtn.Tag.ToString();
                    this.ShowControl(tagName);
                }
            }
        }

        /// <summary>
        /// Each call builds a new view and replaces whatever grdContent held; only the "Monitored"
        /// tag maps to a real view, and any other tag gets a blue placeholder naming the tag.
        /// </summary>
        void ShowControl(string tagName)
        {
            UserControl uiCtrl = null;
            switch (tagName)
            {
                case "Monitored":
                    uiCtrl = new DeviceCfgView();
                    break;
                default:
                    uiCtrl = new UserControl
                    {
                        Background = new SolidColorBrush(Colors.Blue),
                    };
                    uiCtrl.Content = new TextBlock
                    {
                        Text = string.Format(IsFitLanguageService.GetString("LNG_UserControlNotExist"), tagName),
                        FontSize = 40,
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                        Foreground = new SolidColorBrush(Colors.White)
                    };
                    break;
            }
            this.grdContent.Children.Clear();
            this.grdContent.Children.Add(uiCtrl);
        }

        void CheckFirstVisibleMenu()
        {
            // Checks the first visible RadioButton in spMenu and stops; setting IsChecked raises
            // Checked, so the first view appears without a click. Children that are not radio
            // buttons are skipped.
            foreach (var ctrlObj in this.spMenu.Children)
            {
                var rb = ctrlObj as RadioButton;
                if (rb is RadioButton)
                {
                    if (((RadioButton)ctrlObj).Visibility == System.Windows.Visibility.Visible)
                    {
                        ((RadioButton)ctrlObj).IsChecked = true;
                        break;
                    }
                }
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Only an explicit No cancels closing; any other answer lets the window close.
            if (MsgBox.Question(IsFitLanguageService.GetString("LNG_ExitConfigApp")) == System.Windows.MessageBoxResult.No)
            {
                e.Cancel = true;
                return;
            }
            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Exit(0) ends the whole process after this window closes, including any other windows
            // or foreground threads still running.
            System.Environment.Exit(0);
        }

    }
}
