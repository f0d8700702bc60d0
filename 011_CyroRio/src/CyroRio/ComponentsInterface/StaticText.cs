/*
 * Describes the static text component for the designer toolbox and draws it as a TextBlock.
 * ElementCloneImpl builds a wrapping, centered TextBlock, and SetOpt copies a StaticOpt onto it:
 * brush, size, font, background and text.
 */
using DynamicDraw.ComponentsInterface;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;

namespace CyroRio.ComponentsInterface
{
    public class StaticText : ComponentBase<StaticOpt>
    {
        public override string BusinessName
        {
            get { return "通用"; }
        }

        public override bool CanDrag
        {
            get { return true; }
        }

        public override string Catalog
        {
            get { return "通用控件"; }
        }

        public override string CtrlName
        {
            get
            {
                return "静态文本";
            }
        } 
        /// <summary>
        /// The setter ignores assignments, so the default size is always 100 by 25.
        /// </summary>
        public override Size DefaultSize
        {
            get
            {
                return new Size(100,25);
            }
            set
            {
            }
        }

        public override ImageSource Image
        {
            get
            {
                return LoadBmp("Resources/images/statictext.png", "CyroRio");
            }
        }

        public override string TemplateId
        {
            get
            {
                return "StaticText";
            }
        }

        protected override System.Windows.FrameworkElement ElementCloneImpl()
        {
            // Each call returns a new TextBlock with text wrapping, centered in both directions
            // and padded 6 on the left and right and 3 on the top and bottom.
            TextBlock v = new TextBlock();
            v.TextWrapping = System.Windows.TextWrapping.Wrap;
            v.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            v.VerticalAlignment = System.Windows.VerticalAlignment.Center;

            v.Padding = new System.Windows.Thickness(6, 3, 6, 3);

            return v;
        }


        protected override void SetOpt(StaticOpt opt, System.Windows.FrameworkElement element, System.Windows.Controls.Border border)
        {
            // Elements that are not TextBlocks are left untouched.
            var textBlock = element as System.Windows.Controls.TextBlock;
            if (textBlock != null)
            {
                if (opt.FontBrush != null) textBlock.Foreground = opt.FontBrush;
                // Sizes at or below 0.001 are treated as unset, and the TextBlock keeps its
                // current size.
                if (opt.FontSize > 0.001) textBlock.FontSize = opt.FontSize;
                // The family is rebuilt from the stored name; an empty name keeps the current
                // font.
                if (!string.IsNullOrEmpty(opt.FontName))
                {
                    textBlock.FontFamily = new FontFamily(opt.FontName);
                }
                if (opt.BackgroundColor != null) textBlock.Background = new SolidColorBrush(opt.BackgroundColor);
                // Empty text shows the placeholder "静态文本", so an empty element still displays
                // text.
                textBlock.Text = string.IsNullOrEmpty(opt.StaticText) ? "静态文本" : opt.StaticText;
            }
        }
    }
}
