/*
 * Board content for alarm-type metes that shows a close-alarm button only while the pointer is
 * over the board. Once loaded, it hooks mouse enter and leave on the enclosing DesignerItem when
 * one exists, and otherwise on itself. These handlers toggle the button height between 22 and 0.
 * Clicking the button gathers the instance's alarms and opens them in a modal CloseAlarmWindow.
 */
using LanmeRix.Windows;
using FenroRen.Alarm.VM;
using SolteVan.Ctrl;
using SolteVan.Windows;
using TelsaFen.Common;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace ElvaDor.Board.Ctrls {
    /// <summary>
    /// AlarmMeteBoard.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class AlarmMeteBoard :BaseBoardContent {
        public AlarmMeteBoard() {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(AlarmMeteBoard_Loaded);
        }
        private void AlarmMeteBoard_Loaded(object sender, RoutedEventArgs e) {
            // Hooking the DesignerItem makes the whole designer item area count as hover, not just
            // this control.
            var board = TelsaFen.Common.VisualDependency.FindVisualParent<DynamicDraw.DesignerItem>(this);
            if (board != null) {
                board.MouseEnter += new MouseEventHandler(AlarmMeteBoard_MouseEnter);
                board.MouseLeave += new MouseEventHandler(AlarmMeteBoard_MouseLeave);
            } else {
                this.MouseEnter += new MouseEventHandler(AlarmMeteBoard_MouseEnter);
                this.MouseLeave += new MouseEventHandler(AlarmMeteBoard_MouseLeave);
            }
        }

        private void AlarmMeteBoard_MouseLeave(object sender, MouseEventArgs e) {
            // A height of 0 hides the button while keeping it in the layout tree.
            this.btnCloseAlarm.Height = 0;
        }

        private void AlarmMeteBoard_MouseEnter(object sender, MouseEventArgs e) {
            if (this.btnCloseAlarm.Height != 22) {
                this.btnCloseAlarm.Height = 22;
            }
        }
        public override FenroRen.Template.Model.METETYPE MeteType {
            get { return FenroRen.Template.Model.METETYPE.ALARM; }
        }
        public override string CtrlName {
            get { return "告警量"; }
        }
        private void btnCloseAlarm_Click(object sender, RoutedEventArgs e) {
            if(this.MeteInstance!=null){
            // The alarm list comes from the instance bound to this content, so the window shows
            // only that mete's alarms.
            List<AlarmVM> alarmVM = this.GetMeteAlarm();
                var win = new CloseAlarmWindow(alarmVM);
                win.ShowDialogExt(true);
            }
        }

    }
}
