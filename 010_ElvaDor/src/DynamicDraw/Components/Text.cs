using ElvaDor.Ctrls;
using CyroRio.ComponentsInterface;
using GARNOVIA.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DynamicDraw.Components
{
    /// <summary>
    /// Palette text control that renders a TextBlock whose text comes from a measurement data
    /// channel. SetOpt applies colour, size and font name from the TextOpt, then asks
    /// BeginDataChannel to bind TextBlock.Text. When that returns null, a fixed placeholder caption
    /// is shown instead, so an unbound control still appears on the canvas.
    /// </summary>
    public class Text : MeteCtrlBase<TextOpt, TextBlock>, ICtrlTemplate
    {
        public Text()
            : base("ValueText", "文本", "label.png")
        {
            // Overrides the default size for this control with 100 by 50.
            DefaultSize = new Size(100, 50);
        }

        public CtrlTemplateType CtrlTemplateType
        {
            get
            {
                return CtrlTemplateType.ExtendTemplate;
            }
        }

        protected override void SetOpt(TextOpt opt, FrameworkElement element, Border border)
        {
            TextBlock txtBlock = element as TextBlock;
            if (txtBlock != null && opt != null)
            {
                if (opt.FontBrush != null)
                {
                    txtBlock.Foreground = opt.FontBrush;
                }
                // As in the button template, sizes at or below 0.001 count as unset and keep the
                // TextBlock's default.
                if (opt.FontSize > 0.001)
                {
                    txtBlock.FontSize = opt.FontSize;
                }
                // FontName returns an empty string when no family is set, and that case leaves the
                // current font unchanged.
                if (!string.IsNullOrEmpty(opt.FontName))
                {
                    txtBlock.FontFamily = new FontFamily(opt.FontName);
                }
                if (BeginDataChannel(element, opt, TextBlock.TextProperty) == null)
                {
                    txtBlock.Text = "文本控件";
                }
            }

        }


    }
}
