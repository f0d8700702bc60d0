/*
 * Code-behind for the configuration panel shown by PEConfigViewContent. The handlers are wired
 * from XAML by InitializeComponent. The two language handlers change ResourceService.Language: one
 * sets the code that LanguageService returns for "zh", and the other sets the literal "en".
 */
namespace SoltaRo.UI
{
    using ICSharpCode.Core;
    using ICSharpCode.SharpDevelop.Gui;
    using TelsaFen;
    using TelsaFen.Common;
    using SolteVan.Windows;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    [DesignTimeVisible(false)]
    public partial class ConfigUC : UserControl
    {
        public ConfigUC()
        {
            // Loads the XAML and connects the click handlers declared there to the methods below.
            this.InitializeComponent();
        }

        private void BatchConfig_Click(object sender, RoutedEventArgs e)
        {
        }

        private void ch_click(object sender, RoutedEventArgs e)
        {
            // The Chinese code is taken from the LanguageService lookup, so the stored value is
            // whatever code that entry carries, not the literal "zh".
            ResourceService.Language = ICSharpCode.SharpDevelop.LanguageService.GetLanguage("zh").Code;
        }

        private void DataInquiryConfig(object sender, RoutedEventArgs e)
        {
        }

        private void en_click(object sender, RoutedEventArgs e)
        {
            // English is set directly as the literal code, with no lookup.
            ResourceService.Language = "en";
        }

        private void PEConfigurationTest_Click(object sender, RoutedEventArgs e)
        {
        }

        private void PEParCheck_Click(object sender, RoutedEventArgs e)
        {
        }

        private void PEScheduleConfig_Click(object sender, RoutedEventArgs e)
        {
        }

        private void RemoteManager_Click(object sender, RoutedEventArgs e)
        {
        }

        private void SelfDiagnosis_Click(object sender, RoutedEventArgs e)
        {
        }

        private void ShowLocalConfiguration(object sender, RoutedEventArgs e)
        {
        }

        private void Sync_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
