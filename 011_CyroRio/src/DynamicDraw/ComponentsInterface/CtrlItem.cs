/*
 * Wraps one control instance for the template registry and sees it through two interfaces. As
 * ICtrl it supplies the name, icon, template Id, drag flag and catalog labels. As IUICtrl it
 * supplies binding options, binding application, default size and new visual elements. When the
 * matching interface is missing, each member falls back to null, false, an empty size or a no-op.
 * An item whose instance could not be created is therefore still usable, but its Id is null, and
 * the registry skips it.
 */
using System.Reflection;
using System.Windows.Media;
using System.Windows;
using System.Xml.Serialization;
using IsFitDomain.Interface;
using System.Xml.Linq;

namespace DynamicDraw.ComponentsInterface
{
    /// <summary>
    /// 形状控件对象
    /// </summary>
    public class CtrlItem : IDynamicCtrl
    {
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public CtrlItem()
        {
        }

        #region 绑定设置

        /// <summary>
        /// 配置绑定数据
        /// </summary>
        /// <param name="opt"></param>
        public BindingOpt CfgBindingData(BindingOpt opt, XElement optXML)
        {
            // Delegates to the UI control and passes opt and optXML through; returns null when the
            // instance does not implement IUICtrl.
            if (_SourceCtrl != null)
            {
                return _SourceCtrl.GetBindingOpt(opt, optXML);
            }
            return null;
        }
        /// <summary>
        /// 配置绑定数据(无传入参数)
        /// </summary>
        /// <returns></returns>
        public BindingOpt CfgBindingData()
        {
            if (_SourceCtrl != null)
            {
                return _SourceCtrl.GetBindingOpt();
            }
            return null;
        }

        /// <summary>
        /// 设置绑定数据
        /// </summary>
        /// <param name="element"></param>
        /// <param name="opt"></param>
        public void SetBindingData(FrameworkElement element, ref BindingOpt opt, XElement optXML)
        {
            // Without an IUICtrl instance nothing is bound, and opt is left as it was.
            if (_SourceCtrl != null)
            {
                _SourceCtrl.SetBinding(element, ref opt, optXML);
            }
        }

        #endregion

        #region 控件配置
#region 控件属性

        /// <summary>
        /// Set once by a constructor to the instance cast to ICtrl. It stays null when the instance
        /// is not an ICtrl or could not be created.
        /// </summary>
        protected ICtrl _Ctrl;

        /// <summary>
        /// 控件
        /// </summary>
        public ICtrl Ctrl
        {
            get { return _Ctrl; }
        }

        public string Name
        {
            get { if (_Ctrl != null) { return _Ctrl.CtrlName; } else { return null; } }
        }

        /// <summary>
        /// 图形(默认存储命名路径，当前环境加载图标)
        /// </summary>
        [XmlIgnore]
        public ImageSource Image
        {
            get { if (_Ctrl != null) { return _Ctrl.Image; } else { return null; } }
        }

        /// <summary>
        /// Id
        /// </summary>
        public string Id
        {
            // The registry key: CtrlDrawManager replaces and finds templates by this value and
            // skips items where it is null or blank.
            get { if (_Ctrl != null) { return _Ctrl.TemplateId; } else { return null; } }
        }

        /// <summary>
        /// XmlIgnore keeps the assembly and the icon out of XmlSerializer output; CreatePath and
        /// Catalog are not marked.
        /// </summary>
        [XmlIgnore]
        /// <summary>
        /// 创建的DLL
        /// </summary>
        public Assembly CreatorDll { get; set; }

        /// <summary>
        /// 创建的对象路径
        /// </summary>
        public string CreatePath { get; set; }

        /// <summary>
        /// 演示埋点
        /// </summary>
        public Catalog Catalog { get; set; }
#endregion
        /// <summary>
        /// The same instance as _Ctrl when it implements IUICtrl; used for binding, cloning and
        /// default size.
        /// </summary>
        private IUICtrl _SourceCtrl;
        /// <summary>
        /// 克隆新对象，用在画框中显示
        /// </summary>
        /// <returns></returns>
        public FrameworkElement CloneCtrl()
        {
            if (_SourceCtrl != null)
            {
                // The element comes from the UI control's ElementClone. Its Tag is set to the
                // template Id, the key CtrlDrawManager.Find takes, and it is left untagged when
                // _Ctrl is null.
                FrameworkElement element = _SourceCtrl.ElementClone;

                if (element != null)
                {
                    if (_Ctrl != null)
                    {
                        // 默认值
                        element.Tag = _Ctrl.TemplateId;
                    }
                }

                return element;
            }
            return null;
        }

        public bool CanDrag
        {
            get { if (_Ctrl != null) { return _Ctrl.CanDrag; } else { return false; } }
        }

        public Size GetDefaultSize()
        {
            if (_SourceCtrl != null)
            {
                return _SourceCtrl.DefaultSize;
            }
            // An empty Size, 0 by 0, when there is no UI control.
            return new Size();
        }
        #endregion

        /// <summary>
        /// CreatePath first holds the assembly's full name and is replaced by the type's full name
        /// only if an instance is created.
        /// </summary>
        public CtrlItem(Assembly assembly, string fullName)
        {
            if (assembly != null)
            {
                CreatorDll = assembly;
                CreatePath = assembly.FullName;

                /* 创建对象 */
                try
                {
                    // CreateInstance returns null when the assembly has no type of that name and
                    // throws when the type cannot be constructed. Both cases leave _Ctrl null, and
                    // the catch below swallows the exception.
                    object objCtrl = assembly.CreateInstance(fullName);
                    if (objCtrl != null)
                    {
                        CreatePath = fullName;
                        _Ctrl = objCtrl as ICtrl;
                        if (_SourceCtrl == null)
                        {
                            IUICtrl uiCtrl = objCtrl as IUICtrl;
                            if (uiCtrl != null)
                            {
                                _SourceCtrl = uiCtrl;
                            }
                        }
                        if (_Ctrl != null)
                        {
                            // The catalog labels are read from the control once, here.
                            Catalog = new Catalog() { BusinessName = _Ctrl.BusinessName, CatalogName = _Ctrl.Catalog };
                        }
                    }
                }
                catch
                {
                    //do nothing
                }
            }
        }

        /// <summary>
        /// 埋点用
        /// </summary>
        /// <param name="obj"></param>
        public CtrlItem(object obj)
        {
            // obj must not be null: GetType runs before the try block, so a null argument throws
            // out of the constructor. Unlike the other constructor, the given instance is used as
            // is, and CreatePath stays the assembly's full name.
            Assembly assembly = Assembly.GetAssembly(obj.GetType());

            if (assembly != null)
            {
                CreatorDll = assembly;
                CreatePath = assembly.FullName;

                /* 创建对象 */
                try
                {
                    object objCtrl = obj;
                    if (objCtrl != null)
                    {
                        _Ctrl = objCtrl as ICtrl;
                        if (_SourceCtrl == null)
                        {
                            IUICtrl uiCtrl = objCtrl as IUICtrl;
                            if (uiCtrl != null)
                            {
                                _SourceCtrl = uiCtrl;
                            }
                        }
                        if (_Ctrl != null)
                        {
                            Catalog = new Catalog() { BusinessName = _Ctrl.BusinessName, CatalogName = _Ctrl.Catalog };
                        }
                    }
                }
                catch
                {
                    //do nothing
                }
            }
        }
    }
}
