/*
 * A date-editing control in which the choice in the DateType drop-down decides which of two pairs
 * of start/end panels is visible.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PelvaTro.Ctrl
{
    /// <summary>
    /// EditDateTimeWin.xaml 的交互逻辑
    /// </summary>
    public partial class EditDateTimeWin : UserControl
    {
        public EditDateTimeWin()
        {
            InitializeComponent();
        }

        private void DateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // In WPF, SelectionChanged can fire while InitializeComponent is still loading the
            // XAML, before the panel fields are assigned. This check skips that early call.
            if (weekSelectEndPanel1!=null)
            {
                //第二行D内容显示
                if (DateType.SelectedValue.ToString().Contains("星期"))
                {
                    weekSelectEndPanel1.Visibility = Visibility.Visible;
                    weekSelectStartPanel1.Visibility = Visibility.Visible;

                    weekSelectEndPanel2.Visibility = Visibility.Hidden;
                    weekSelectStartPanel2.Visibility = Visibility.Hidden;
                }
                else
                {
                    weekSelectEndPanel1.Visibility = Visibility.Hidden;
                    weekSelectStartPanel1.Visibility = Visibility.Hidden;

                    weekSelectEndPanel2.Visibility = Visibility.Visible;
                    weekSelectStartPanel2.Visibility = Visibility.Visible;
                }
            }
           //第一行内容M不做操作
     
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
