/*
 * Builds the picker dialog that lists the board content controls that fit one mete instance, and
 * returns the chosen entry. The constructor stores the instance and fills the list at once. Every
 * object the reflection helper returns for the BaseBoardContent base type is bound to that
 * instance and given the app skin foreground. It is kept only if its MeteType and name suit the
 * instance's template. Confirm copies the selected row into BoardContent and closes with
 * DialogResult true, so callers should read BoardContent only after a true result.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using CyroRio.Common;
using TelsaFen.Common;
using DynamicDraw;

namespace ElvaDor.Board {
    public partial class BoardContentWindow : SolteVan.Ctrl.IsFitWindow {

        /// <summary>
        /// 面板内容控件清单
        /// </summary>
        public BoardContentModel BoardContent { get; set; }

        private GARNOVIA.Common.VMObjBase<FenroRen.ObjM.Model.MeteInstance> meteInstance = null;
        /// <summary>
        /// The instance may be null; in that case LoadContentCtrls offers only content whose
        /// MeteType is -1.
        /// </summary>
        public BoardContentWindow(GARNOVIA.Common.VMObjBase<FenroRen.ObjM.Model.MeteInstance> meteInstance) {
            InitializeComponent();
            this.meteInstance = meteInstance;
            LoadContentCtrls();
        }

        /// <summary>
        /// 加载控件内容清单
        /// </summary>
        private void LoadContentCtrls() {
            // Each returned item is cast below to both BaseBoardContent and Control, so every type
            // found here must derive from both.
            var ctrls = TelsaFen.Common.ReflexHelper.GetObjectByBaseType(typeof(BaseBoardContent));
            var contents = new List<BoardContentModel>();
            BoardContentModel s = null;
            BaseBoardContent bct = null;
            var motInstObj = this.meteInstance;
            foreach (var item in ctrls) {
                bct = (BaseBoardContent)item;
                ((System.Windows.Controls.Control)item).DataContext = this.meteInstance;
                //设置面板统一字体颜色符合样式
                ((System.Windows.Controls.Control)item).Foreground = SolteVan.Helper.GarnoViaAppSkin.ForegroundBrush;
                // The action runs synchronously within the same iteration, so the shared bct and
                // item variables still refer to the current control when the model is built.
                Action action = () => {
                    s = new BoardContentModel() {
                        ContentCtrl = (System.Windows.Controls.Control)item,
                        Name = bct.CtrlName,
                        ClassName = item.GetType().FullName
                    };
                    contents.Add(s);
                };

                //支持任意量类型
                if (bct.MeteType == (FenroRen.Template.Model.METETYPE)(-1)) {
                    action();
                } else {
                    //模拟量 开关量
                    if (motInstObj != null) {
                        //模拟视频
                        if (motInstObj.Model.MeteTemplate.TransType == FenroRen.Template.Model.TRANSTYPE.STREAM) {
                            if (bct.CtrlName == "视频") {
                                action();
                            }
                        } else {
                            if (motInstObj.Model.MeteTemplate.MeteType == bct.MeteType) {
                                if (bct.CtrlName != "视频") {
                                    action();
                                }
                            }
                        }
                    }
                }
            }

            this.lstContentCtrls.ItemsSource = contents;
        }

        #region 事件执行

        /// <summary>
        /// 确认事件
        /// </summary>
        private void btnConfirm_Click(object sender, RoutedEventArgs e) {
            var selItem = this.lstContentCtrls.SelectedItem as BoardContentModel;
            if (selItem == null) {
                SolteVan.Ctrl.UIExtend.Tips(this, "请选择面板控件。");
                return;
            }
            this.BoardContent = selItem;
            // Setting DialogResult closes a window opened with ShowDialog.
            this.DialogResult = true;
        }
        #endregion

        private void RadioButton_Checked(object sender, RoutedEventArgs e) {
            var rb = sender as RadioButton;
            if (rb != null) {
                // Each radio button's DataContext is its row's BoardContentModel, so checking it
                // moves the list selection that Confirm reads.
                this.lstContentCtrls.SelectedItem = rb.DataContext;
            }
        }

    }

    public class BoardContentModel {
        public string ClassName { get; set; }
        public string Name { get; set; }
        public Control ContentCtrl { get; set; }
    }
}
