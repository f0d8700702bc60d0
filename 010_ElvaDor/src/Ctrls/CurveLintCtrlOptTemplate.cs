/*
 * Builds CurveLineCtrl elements and applies a CurveLintCtrlOpt to them. SetOpt starts the base
 * data channel on the control's meter value, binds the object id to the option's DevId, then
 * copies path geometry, thickness and color onto the control. ElementCloneImpl supplies a fresh,
 * unconfigured control for each new element.
 */
using System;
using DiagramDesigner;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Markup;
using CyroRio.ComponentsInterface;


namespace ElvaDor.Ctrls
{
    public class CurveLintCtrlOptTemplate : MeteCtrlBase<CurveLintCtrlOpt, CurveLineCtrl>,ICtrlTemplate
    {
      
        public CurveLintCtrlOptTemplate()
            : base(typeof(CurveLintCtrlOptTemplate).Name, "连线", "brokenLine.png")
        {
            // New elements start at 20 by 20.
            DefaultSize = new Size(20, 20);
        }

        #region 实现 ICtrlTemplate
        public override ImageSource Image
        {
            get
            {
                // A new BitmapImage is loaded from the ElvaDor assembly resources on every read.
                return new BitmapImage(new Uri("pack://application:,,,/ElvaDor;component/images/brokenLine.png"));
            }
        }

        public CtrlTemplateType CtrlTemplateType
        {
            get
            {
                return CtrlTemplateType.ExtendTemplate;
            }
        }
        #endregion

        #region 实现容器方法
        protected override void SetOpt(CurveLintCtrlOpt opt, FrameworkElement element, Border border)
        {
            // The base-class data channel is opened first, targeting
            // CurveLineCtrl.MeteValueProperty.
            BeginDataChannel(element, opt, CurveLineCtrl.MeteValueProperty, null, false, false);
            //绑定设备Id
            Binding objIdBinding = new Binding();
            objIdBinding.Source = opt;
            objIdBinding.Path = new PropertyPath("DevId");
            element.SetBinding(MeterCtrl.ObjIdProperty, objIdBinding);

            // If the element is not a CurveLineCtrl, only the data channel and the id binding are
            // applied.
            CurveLineCtrl ctrl = element as CurveLineCtrl;
            if (ctrl != null)
            {
                ctrl.ObjId = opt.DevId;
                // Geometry is converted only when the option has data and the control has none
                // yet, so a path the control already holds is kept.
                if (opt.PathData != null && ctrl.PathData == null)
                {
                    ctrl.PathData = SolteVan.Ctrl.FlowLineHelper.ConvertPathGeometry(opt.PathData);
                }
                ctrl.StrokeThickness = opt.PathSize;
                // A new brush is built on each call, so later PathColor edits reach the control
                // only when SetOpt runs again.
                ctrl.PathColor = new SolidColorBrush(opt.PathColor);
            }
        }

        protected override FrameworkElement ElementCloneImpl()
        {
            return new CurveLineCtrl();
        }
        #endregion
     
    }
}
