/*
 * A dialog that hosts RulesEditCtrl. It initialises the control with the given position and gives
 * the control a delegate for closing the window. Both that delegate and OK set DialogResult to
 * true, and Cancel sets it to false.
 */
using System.Windows;
using System.Windows.Controls;
using DorreVo.jsObj;
using SolteVan.Ctrl;


namespace DorreVo.UI.UserCtrl
{
    /// <summary>
    /// WRulesEdit.xaml 的交互逻辑
    /// </summary>
    public partial class WRulesEdit : IsFitWindow
    {
        public WRulesEdit(LINKAGE_POS pos)
        {
            InitializeComponent();
            myrulesedit.Init(pos);
            myrulesedit.closeDialogDelegate = new RulesEditCtrl.CloseDialogDelegate(CloseWindow);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void CloseWindow(object sender)
        {
            this.CloseOK();
        }

        private void OKClick(object sender, RoutedEventArgs e)
        {
            CloseOK();
        }

        private void CloseOK()
        {
            this.DialogResult = true;
        }

        private void CancleClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
