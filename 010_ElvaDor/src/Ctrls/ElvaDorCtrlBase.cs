/*
 * Stores the template id, control name and icon file name given to the constructor and reports
 * them through the ComponentBase overrides. Business name and catalog are fixed strings, the same
 * for every subclass.
 */
using System.Windows;
using System.Windows.Media;
using DynamicDraw.ComponentsInterface;

namespace ElvaDor.Ctrls
{
    /// <summary>
    /// ElvaDor 的设计器控件模板：模板号、名称和 images 下的图标
    /// </summary>
    public abstract class ElvaDorCtrlBase<TOpt> : ComponentBase<TOpt>
        where TOpt : IsFitDomain.Interface.BindingOpt, new()
    {
        private readonly string templateId;
        private readonly string ctrlName;
        private readonly string imageName;

        protected ElvaDorCtrlBase(string templateId, string ctrlName, string imageName)
        {
            this.templateId = templateId;
            this.ctrlName = ctrlName;
            this.imageName = imageName;
        }

        public override string TemplateId
        {
            get { return templateId; }
        }

        public override string CtrlName
        {
            get { return ctrlName; }
        }

        public override string BusinessName
        {
            get { return "通用"; }
        }

        public override string Catalog
        {
            get { return "通用控件"; }
        }

        /// <summary>
        /// 控件库图标：ElvaDor 的 images 下的 imageName
        /// </summary>
        public override ImageSource Image
        {
            // The icon is loaded again on each read. For example, imageName "gauge.png" becomes
            // "images/gauge.png", which is passed to LoadBmp together with "ElvaDor".
            get { return LoadBmp("images/" + imageName, "ElvaDor"); }
        }

        /// <summary>
        /// This is a plain settable property, so it is an empty Size (0 by 0) until a subclass or
        /// caller sets it.
        /// </summary>
        public override Size DefaultSize { get; set; }
    }
}
