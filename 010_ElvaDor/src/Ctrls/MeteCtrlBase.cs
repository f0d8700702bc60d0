/*
 * Designer-control template for controls bound to one measuring point. Each clone is a new
 * TElement, and BeginDataChannel connects a placed control to the point's live data. FindObjMete
 * must succeed first, because it also fills opt.Obj, and the channel is taken from that object.
 */
using System.Windows;
using System.Windows.Data;
using DynamicDraw.ComponentsInterface;
using FenroRen.ObjM.Model;
using GARNOVIA.Common;

namespace ElvaDor.Ctrls
{
    /// <summary>
    /// 绑定测点的设计器控件模板：控件由 TElement 新建，测点的实时值经数据通道送到控件
    /// </summary>
    public abstract class MeteCtrlBase<TOpt, TElement> : ElvaDorCtrlBase<TOpt>
        where TOpt : MeteBaseOpt, new()
        where TElement : FrameworkElement, new()
    {
        protected MeteCtrlBase(string templateId, string ctrlName, string imageName)
            : base(templateId, ctrlName, imageName)
        {
        }

        protected override FrameworkElement ElementCloneImpl()
        {
            // Each call returns a new default-constructed TElement, which the new() constraint on
            // TElement allows.
            return new TElement();
        }

        /// <summary>
        /// 打开选项所绑定测点的数据通道，控件加入通道；valueProperty 不为空时绑定到测点的值。
        /// 找不到测点时返回 null。
        /// </summary>
        protected DataChannel BeginDataChannel(FrameworkElement element, MeteBaseOpt opt, DependencyProperty valueProperty,
            IValueConverter converter = null, bool inMainThrd = false, bool oneTime = false)
        {
            // FindObjMete also fills opt.Obj when it was null, and the channel lookup below relies
            // on that. The returned point is only used as a null check.
            VMObjBase<MeteInstance> mete = opt.FindObjMete();
            if (mete == null)
            {
                return null;
            }
            DataChannel dataChannel = opt.Obj.GetLogicDataChannel(opt.MeteId);
            if (inMainThrd)
            {
                // This is called only when inMainThrd is true; otherwise the channel is left as it
                // was.
                dataChannel.SetInMianThrd();
            }
            if (valueProperty != null)
            {
                // Binds valueProperty to the channel's SourceMete.Value, passed through converter
                // when one is given. With oneTime the property takes a single value; otherwise
                // OneWay keeps following updates.
                Binding binding = new Binding("Value");
                binding.Source = dataChannel.SourceMete;
                binding.Converter = converter;
                binding.Mode = oneTime ? BindingMode.OneTime : BindingMode.OneWay;
                element.SetBinding(valueProperty, binding);
            }
            // The element stays a player of the channel until it removes itself (MeteBoardPanel.Close).
            dataChannel.AddPlayer(element);
            return dataChannel;
        }
    }
}
