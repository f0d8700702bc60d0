/*
 * Base class for drawing components: it builds the visual element each one puts on the canvas and
 * reads or edits the component's binding options of type T. ElementClone calls the subclass's
 * ElementCloneImpl and, when _HasBorder is set, wraps the result in a black Border. Options come
 * from the first child of an XML element through XmlSerializer, or default to a new T. SetBinding
 * then hands them to the subclass's SetOpt, unwrapping that Border first. ElementClone and
 * SetBinding must agree on _HasBorder for the options to be applied.
 */
using System.Windows;
using System.Windows.Controls;
using IsFitDomain.Interface;
using System.Xml.Linq;
using System.Windows.Media;
using System.Xml.Serialization;
using System.Windows.Media.Imaging;
using System;

namespace DynamicDraw.ComponentsInterface
{
    /// <summary>
    /// 作图控件基类
    /// </summary>
    public abstract class ComponentBase<T> : IUICtrl, ICtrl where T : BindingOpt, new()
    {
        /// <summary>
        /// 业务名称
        /// </summary>
        public abstract string BusinessName { get; }

        /// <summary>
        /// 后台实例名称
        /// </summary>
        public abstract string Catalog { get; }

        /// <summary>
        /// 控件名称
        /// </summary>
        public abstract string CtrlName { get; }

        /// <summary>
        /// 控件克隆
        /// </summary>
        protected abstract FrameworkElement ElementCloneImpl();

        /// <summary>
        /// 图片
        /// </summary>
        public abstract ImageSource Image { get; }

        public abstract string TemplateId { get; }

        /// <summary>
        /// 是否能拖拽
        /// </summary>
        public virtual bool CanDrag
        {
            get { return true; }
        }

        /// <summary>
        /// 默认大小
        /// </summary>
        public virtual Size DefaultSize
        {
            get
            {
                // Every component gets 50 x 50 unless a subclass overrides this; the setter
                // discards any value assigned to it.
                return new Size(50, 50);
            }
            set
            {
            }
        }

        /// <summary>
        /// 控件克隆
        /// </summary>
        public virtual FrameworkElement ElementClone
        {
            get
            {
                // The same _HasBorder flag tells SetBinding to expect this Border and pass its
                // Child to SetOpt, so the two must stay consistent.
                if (this._HasBorder)
                {
                    Border border = new Border();
                    border.Background = new SolidColorBrush(Colors.Black);
                    border.Child = this.ElementCloneImpl();
                    return border;
                }
                else
                {
                    return this.ElementCloneImpl();
                }
            }
        }

        protected BitmapImage LoadBmp(string imagePath, string libName = "CyroRio")
        {
            return new BitmapImage(new Uri(
                            "pack://application:,,,/" + libName + ";component/" + imagePath,
                            UriKind.Absolute));
        }

        /// <summary>
        /// 实例化绑定选项
        /// </summary>
        protected virtual T CreateOpt(XElement optXML)
        {
            // With no XML there is nothing to deserialize, so a default T is returned.
            if (optXML == null)
            {
                return new T();
            }

            try
            {
                // The serialized T is expected as the first child node; if there is none, node is
                // null, and the exception from CreateReader is caught below, giving a default T.
                var node = optXML.FirstNode;
                XmlSerializer xs = new XmlSerializer(typeof(T));

                return (T)xs.Deserialize(node.CreateReader());
            }
            catch
            {
                // Any deserialization failure, such as XML that does not match T, falls back to a
                // default T instead of throwing.
                return new T();
            }
        }

        /// <summary>
        /// 获取绑定选项
        /// </summary>
        public virtual BindingOpt GetBindingOpt(BindingOpt opt, XElement optXML)
        {
            // XML, when given, wins over the passed options; a null opt with no XML becomes a
            // default T; otherwise the caller's opt is edited.
            opt = (optXML != null || opt == null) ? (BindingOpt)CreateOpt(optXML) : opt;

            BindingOptCfg cfg = new BindingOptCfg(opt);
            // Only when the dialog returns true is its DataContext returned; otherwise the options
            // it was opened with are returned.
            if (cfg.ShowDialog() == true)
            {
                return cfg.DataContext as BindingOpt;
            }
            else return opt;
        }
        /// <summary>
        /// 获取绑定选项 不产生弹出框
        /// </summary>
        public BindingOpt GetBindingOpt()
        {
            // No XML and no dialog, so this always yields a freshly constructed default T.
            return (BindingOpt)CreateOpt(null);
        }

        protected abstract void SetOpt(T opt, FrameworkElement element, Border border);

        public void SetBinding(FrameworkElement element, ref BindingOpt opt, XElement optXML)
        {
            if (optXML != null)
            {
                // Because opt is passed by ref, the caller also receives the options rebuilt from
                // XML.
                opt = (BindingOpt)CreateOpt(optXML);
            }

            // Options of another BindingOpt type are ignored and nothing is applied.
            if (opt is T)
            {
                if (this._HasBorder)
                {
                    // The element is expected to be the Border built by ElementClone; anything
                    // else, or a Border without a FrameworkElement child, applies nothing.
                    Border border = element as Border;
                    if (border != null && border.Child is FrameworkElement)
                    {
                        this.SetOpt(opt as T, border.Child as FrameworkElement, border);
                    }
                }
                else
                {
                    this.SetOpt(opt as T, element, null);
                }
            }
        }
        protected bool _HasBorder = false;
    }
}
