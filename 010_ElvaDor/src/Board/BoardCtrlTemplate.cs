/*
 * Registers the mete board as a designer control template and applies its options to
 * MeteBoardPanel instances. The base class receives the template name, a display caption and an
 * icon. ElementCloneImpl produces a fresh panel for each placement, at a default size of 150 by
 * 150. SetOpt carries options onto a panel: it binds the data channel and mete instance, builds
 * brushes from the colours, and sets the content class last.
 */
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using ElvaDor.Ctrls;
using ElvaDor.ObjMUI;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ElvaDor.Board {
    /// <summary>
    /// BoardTemplate
    /// </summary>
    public class BoardCtrlTemplate : MeteCtrlBase<BoardCtrlOpt, MeteBoardPanel>, CyroRio.ComponentsInterface.ICtrlTemplate {

        /// <summary>
        /// Creates a new BitmapImage from the assembly's pack resource on every read.
        /// </summary>
        public override ImageSource Image {
            get {
                return new BitmapImage(new Uri("pack://application:,,,/ElvaDor;component/images/controlPanel.png", UriKind.Absolute));
            }
        }

        public BoardCtrlTemplate()
            : base(typeof(BoardCtrlTemplate).Name, "量面板", "controlPanel.png") {
            this.DefaultSize = new Size(150, 150);
        }

        /// <summary>
        /// 面板模板类型
        /// </summary>
        public CyroRio.ComponentsInterface.CtrlTemplateType CtrlTemplateType {
            get {
                return CyroRio.ComponentsInterface.CtrlTemplateType.ExtendTemplate;
            }
        }

        protected override void SetOpt(BoardCtrlOpt opt, FrameworkElement element, Border border) {
            SetOpt(opt, element);
        }

        /// <summary>
        ///（设计）配置参数回馈给控件
        /// </summary>
        /// <param name="opt">参数</param>
        /// <param name="element">目标控件元素</param>
        public void SetOpt(BoardCtrlOpt opt, FrameworkElement element) {
            if (opt != null) {
                var ctrl = (MeteBoardPanel)element;
                DataChannel dataChannel = null;
                GARNOVIA.Common.VMObjBase<MeteInstance> meteInstance = null;
                // Without a MeteId the panel gets null for both the instance and the channel, and
                // MeteBoardPanel.SetBoardContent then passes no data to the content.
                if (!string.IsNullOrEmpty(opt.MeteId)) {
                    dataChannel = BeginDataChannel(element, opt, null, null, false, false);
                    meteInstance = opt.FindObjMete();
                }
                ctrl.MeteInstance = meteInstance;

                ctrl.DataChannel = dataChannel;
                ctrl.ObjId = opt.DevId;

                if (opt.Background != null) {
                    ctrl.BackgroundBrush = new SolidColorBrush(opt.Background);
                }

                if (opt.Foreground != null) {
                    ctrl.ForegroundBrush = new SolidColorBrush(opt.Foreground);
                }

                if (opt.BorderColor != null) {
                    ctrl.OutBorderBrush = new SolidColorBrush(opt.BorderColor);
                }
                ctrl.BackgroundImagePath = opt.BackgroundFilePath;
                //内容控件
                ctrl.BoardClassName = opt.BoardClassName;
                // Reads the created content's name back into the options, so CtrlName reflects the
                // content actually built.
                if (ctrl.ControlContent != null) {
                    if (ctrl.ControlContent is BaseBoardContent) {
                        opt.CtrlName = ((BaseBoardContent)ctrl.ControlContent).CtrlName;
                    }
                }
            }
        }

        protected override FrameworkElement ElementCloneImpl() {
            return new MeteBoardPanel();
        }
    }
}
