/*
 * Describes the palette entry for a general-purpose button and builds its WPF element.
 * ElementCloneImpl creates a Button whose click handler reads the ButtonBindingOpt from the
 * button's DataContext, finds its measurement point and sends CmdName, ActionName and Params
 * through ParamCtrl.Ctrl. SetOpt copies fonts, content and tooltip from the options and stores the
 * options as DataContext, which is what links the click handler to the current settings. A click
 * before SetOpt has run finds no options and does nothing.
 */
using DynamicDraw.ComponentsInterface;
using FenroRen.ObjM.Extend;
using CyroRio.ComponentsInterface;
using GARNOVIA.Common;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace DynamicDraw.Components
{
    public class ButtonTemplate : ComponentBase<ButtonBindingOpt>, ICtrlTemplate
    {
        public override string CtrlName
        {
            get
            {
                return "按钮";
            }
        }

        /// <summary>
        /// Does nothing unless the element is a Button and options are given.
        /// </summary>
        protected override void SetOpt(ButtonBindingOpt opt, FrameworkElement element, Border border)
        {
            if (element != null)
            {
                Button btn = (element as Button);
                if (btn != null && opt != null)
                {
                    // A Button is always a Control, so this block runs whenever the outer check
                    // passes; Foreground is always set because FontBrush builds a new brush, black
                    // by default.
                    if (element is Control)
                    {
                        Control ctrl = (element as Control);
                        ctrl.Foreground = opt.FontBrush;
                        if (opt.FontFamily != null)
                        {
                            ctrl.FontFamily = opt.FontFamily;
                        }
                        // A size of 0 (unset) keeps the button's own default size, and the 0.001
                        // threshold treats tiny values as unset too.
                        if (opt.FontSize > 0.001)
                        {
                            ctrl.FontSize = opt.FontSize;
                        }
                    }
                    // The image is used only if the file exists when the options are applied;
                    // otherwise the button shows StaticText as its content.
                    if (!string.IsNullOrEmpty(opt.ImageFilePath) && File.Exists(opt.ImageFilePath))
                    {
                        Image im = new Image();
                        im.Source = new BitmapImage(new Uri(opt.ImageFilePath));
                        btn.Content = im;
                    }
                    else
                    {
                        btn.Content = opt.StaticText;
                    }
                    // The tooltip comes from StaticText, so an image button still shows its
                    // caption on hover.
                    btn.ToolTip = opt.StaticText;

                    // The click handler reads the options from here at click time, so later option
                    // changes take effect without rebuilding the handler.
                    btn.DataContext = opt;
                }
            }
        }

        protected override FrameworkElement ElementCloneImpl()
        {
            // DefaultSize is only assigned here, so it stays an empty Size until the first element
            // is built.
            DefaultSize = new Size(100,30);
            // NaN width and height leave the button to size itself from its content and container.
            Button btn = new Button() { Height = double.NaN, Width = double.NaN, Margin = new Thickness(1) };
            btn.Click += (sender, e) =>
                {
                    Button _btn = sender as Button;
                    if (_btn != null)
                    {
                        ButtonBindingOpt opt = _btn.DataContext as ButtonBindingOpt;
                        if (opt != null)
                        {
                            // If no measurement point is found, the click sends nothing.
                            var mete = opt.FindObjMete();
                            if (mete != null)
                            {
                                ParamCtrl.Ctrl(mete, opt.CmdName, opt.ActionName, opt.Params);
                            }
                        }
                    }
                };

            return btn;
        }

        public override string BusinessName
        {
            get { return "通用"; }
        }

        public override string TemplateId
        {
            get { return "Common Button"; }
        }

        public override string Catalog
        {
            get
            {
                return "通用控件";
            }
        }

        public override Size DefaultSize
        {
            get;
            set;
        }

        public override System.Windows.Media.ImageSource Image
        {
            get
            {
                return LoadBmp("images/button.png", "ElvaDor");
            }
        }

        /// <summary>
        /// These constants are separate from DefaultSize and are not read by the shown code.
        /// </summary>
        public double DefaultWidth
        {
            get { return 50; }
        }

        public double DefaultHeight
        {
            get { return 30; }
        }

        public override bool CanDrag
        {
            get
            {
                return true;
            }
        }

        public CtrlTemplateType CtrlTemplateType
        {
            get
            {
                return CtrlTemplateType.ExtendTemplate;
            }
        }
    }
}
