/*
 * Board content for configuration-type metes that lets the user edit and save the instance's
 * value. A config button appears only while the pointer is over the enclosing DesignerItem or this
 * control; clicking it opens a popup prefilled with the current value. Confirm rejects blank
 * input, trims the text into the model and saves it through CfgMete.SetCfgValue. On success it
 * closes the popup and pushes a value change to the UI; on failure it shows an error box.
 */
using LanmeRix.Windows;
using FenroRen.Alarm.VM;
using FenroRen.ObjM.Extend;
using FenroRen.Template.Model;
using SolteVan.Ctrl;
using SolteVan.Windows;
using TelsaFen.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;

namespace ElvaDor.Board.Ctrls {
    /// <summary>
    /// CfgMeteBoard.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class CfgMeteBoard :BaseBoardContent {
        public CfgMeteBoard() {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(CfgMeteBoard_Loaded);
        }
        public override FenroRen.Template.Model.METETYPE MeteType {
            get { return FenroRen.Template.Model.METETYPE.CFG; }
        }

        public override string CtrlName {
            get { return "配置量"; }
        }

        private void btnMeteCfg_Click(object sender, RoutedEventArgs e) {
            if (this.MeteInstance != null) {
                // The popup is prefilled only when it opens, so a click while it is already open
                // keeps the text being edited.
                if (!popCfgMete.IsOpen) {
                    popCfgMete.IsOpen = true;
                    txtCfgValue.Text =this.MeteInstance.Model.Value;
                }
            }
        }
        private void btnConfrim_Click(object sender, RoutedEventArgs e) {
            if (string.IsNullOrWhiteSpace(txtCfgValue.Text)) {
                UIExtend.Tips("请输入配置量的值");
                return;
            }
            // The model value is set before the save call, so it stays changed even when the save
            // reports failure.
            this.MeteInstance.Model.Value = txtCfgValue.Text.Trim();
            var suc = CfgMete.SetCfgValue(new List<GARNOVIA.Common.VMObjBase<FenroRen.ObjM.Model.MeteInstance>>() { this.MeteInstance });
            if (suc) {
                this.popCfgMete.IsOpen = false;
                //通知更新界面
                this.MeteInstance.TrySetPropertyByName("Value", string.Empty);
                this.MeteInstance.TrySetPropertyByName("Value", txtCfgValue.Text.Trim());
                UIExtend.Tips("配置量值保存成功");
            } else {
                SolteVan.Windows.MsgBox.Error("配置信息保存错误。", new Exception("未知错误"));
            }
        }
        #region MyRegion
        private void CfgMeteBoard_Loaded(object sender, RoutedEventArgs e) {
            var board = TelsaFen.Common.VisualDependency.FindVisualParent<DynamicDraw.DesignerItem>(this);
            if (board != null) {
                board.MouseEnter += new MouseEventHandler(CfgMeteBoard_MouseEnter);
                board.MouseLeave += new MouseEventHandler(CfgMeteBoard_MouseLeave);
            } else {
                this.MouseEnter += new MouseEventHandler(CfgMeteBoard_MouseEnter);
                this.MouseLeave += new MouseEventHandler(CfgMeteBoard_MouseLeave);
            }
        }

        private void CfgMeteBoard_MouseLeave(object sender, MouseEventArgs e) {
            this.btnMeteCfg.Height = 0;
        }

        private void CfgMeteBoard_MouseEnter(object sender, MouseEventArgs e) {
            if (this.btnMeteCfg.Height != 22) {
                // This uses the same 22 height as the alarm board; the leave handler sets it back
                // to 0 to hide the button.
                this.btnMeteCfg.Height =  22 ;
            }
        }
        #endregion
    }
}
