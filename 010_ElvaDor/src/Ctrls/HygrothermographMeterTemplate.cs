/*
 * Builds HygrothermographMeter elements and applies the shared MeteBaseOpt settings to them.
 * SetOpt clears the element's style, opens the base data channel on the meter's ValueProperty,
 * binds ObjId to the option's DevId, and then also assigns ObjId directly. Image reloads the icon
 * from the assembly resources on each read. ElementCloneImpl hands back a new, unconfigured meter.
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
     public class HygrothermographMeterTemplate : MeteCtrlBase<MeteBaseOpt, HygrothermographMeter>, ICtrlTemplate
    {


         public HygrothermographMeterTemplate()
            : base("HygrothermographMeterTemplate", "温湿度计", "HygrothermographMeter.png")
        {
            // New meters start at 100 by 100.
            DefaultSize = new Size(100, 100);
        }

        #region 实现 ICtrlTemplate
        public override ImageSource Image
        {
            get
            {
                return new BitmapImage(new Uri("pack://application:,,,/ElvaDor;component/images/HygrothermographMeter.png"));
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
        protected override void SetOpt(MeteBaseOpt opt, FrameworkElement element, Border border)
        {
            // Setting Style to null first means no style already on the element affects the meter.
            element.Style = null;

             // The data channel targets HygrothermographMeter.ValueProperty, the same base call
             // that the curve template uses.
             BeginDataChannel(element, opt, HygrothermographMeter.ValueProperty, null, false, false);
            //绑定设备Id
            Binding objIdBinding = new Binding();
            objIdBinding.Source = opt;
            objIdBinding.Path = new PropertyPath("DevId");
            element.SetBinding(HygrothermographMeter.ObjIdProperty, objIdBinding);

            (element as HygrothermographMeter).ObjId = opt.DevId;

        }

        protected override FrameworkElement ElementCloneImpl()
        {
            return new HygrothermographMeter();
        }
        #endregion
    }
}
