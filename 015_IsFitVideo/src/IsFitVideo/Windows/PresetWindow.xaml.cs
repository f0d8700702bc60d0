/*
 * Modal prompt for a new preset name; OK sets DialogResult to true, which closes it, and the
 * caller then reads the trimmed text through GetName.
 */
using System.Windows;
using SolteVan.Ctrl;

namespace IsFitVideo.Windows
{
    /// <summary>
    /// 新预置位的名称输入窗口
    /// </summary>
    public partial class PresetWindow : IsFitWindow
    {
        public PresetWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 输入的预置位名称
        /// </summary>
        public string GetName()
        {
            return txtName.Text.Trim();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
