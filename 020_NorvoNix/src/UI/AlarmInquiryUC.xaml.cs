/*
 * Hosts an alarm inquiry view whose only logic hands an object id on to the ctrlAlarmQuery control
 * declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using LanmeRix.Ctrl.AlarmInquiry;

namespace NorvoNix.UI
{
    /// <summary>
    /// AlarmInquiryUC.xaml 的交互逻辑
    /// </summary>
        [System.ComponentModel.DesignTimeVisible(false)]
    public partial class AlarmInquiryUC : UserControl
    {
        public AlarmInquiryUC()
        {
            InitializeComponent();
        }

        public void OnQueryObjAlarm(string objId) 
        {
            this.ctrlAlarmQuery.QueryObjAlarm(objId);
        }
    }
}
