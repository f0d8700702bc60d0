/*
 * Shows and edits the scan period that the server stores under the protocol path
 * "systemcfg/scan/priod", through UserManager.Instance. The period is read into the text box when
 * the control loads and again on refresh. Saving asks for confirmation, then checks the text
 * before sending it as an integer.
 */
namespace SoltaRo.UI
{
    using FenroRen.ManagerBase;
    using FenroRen.User.Mananager;
    using TelsaFen;
    using TelsaFen.Common;
    using SolteVan.Windows;
    using TELSAFEN.JSONRPC;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    [DesignTimeVisible(false)]
    public partial class ScanCycleConfig : UserControl
    {
        public ScanCycleConfig()
        {
            this.InitializeComponent();
            // WPF can raise Loaded more than once, for example when the control is re-attached, so
            // the value is queried again each time.
            base.Loaded += new RoutedEventHandler(this.ScanCycleConfig_Loaded);
        }

        private void btnRefesh_Click(object sender, RoutedEventArgs e)
        {
            this.QueryScanCycleConfig();
        }

        private void btSetScanCycle_Click(object sender, RoutedEventArgs e)
        {
            this.SetScanCycleConfig();
        }

        private void QueryScanCycleConfig()
        {
            // The server value is shown as the raw string it returns, without parsing, so the text
            // box may hold text that a later save rejects.
            string str = FenroRen.User.Mananager.UserManager.Instance.GetProtocol<object, string>("systemcfg/scan/priod", null, null, null, null);
            this.tbScanCycle.Text = str;
        }

        private void ScanCycleConfig_Loaded(object sender, RoutedEventArgs e)
        {
            this.QueryScanCycleConfig();
        }

        private void SetScanCycleConfig()
        {
            // Any answer other than Yes ends the save with nothing sent and no message.
            if (MsgBox.Question(IsFitLanguageService.GetString("LNG_CustomKey691")) == MessageBoxResult.Yes)
            {
                int result = 0;
                // TryParse fails for empty text, non-digits or values outside the int range, for
                // example "abc" or "3000000000", which shows error 692.
                if (int.TryParse(this.tbScanCycle.Text, out result))
                {
                    // The period must be at least 2: "1", "0" or "-5" show error 693, while "5" is
                    // sent as the integer 5.
                    if (result > 1)
                    {
                        // The value is not read back afterwards, so the text box keeps what the
                        // user typed.
                        FenroRen.User.Mananager.UserManager.Instance.EditProtocol<int, string>("systemcfg/scan/priod", result, null, null, null);
                    }
                    else
                    {
                        MsgBox.Error(IsFitLanguageService.GetString("LNG_CustomKey693"));
                    }
                }
                else
                {
                    MsgBox.Error(IsFitLanguageService.GetString("LNG_CustomKey692"));
                }
            }
        }
    }
}
