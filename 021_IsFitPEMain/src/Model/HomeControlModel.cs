/*
 * Wraps a control and fixes its size on creation: width 480 and height 480 × 0.7 = 336.
 */
using System.Windows;
using System.Windows.Controls;

namespace IsFitPEMain.Model
{
    public class HomeControlModel
    {
        public Control CtrlContent { get; set; }

        public HomeControlModel(Control ctrl)
        {
            int newVal = 480;
            this.CtrlContent = ctrl;
            this.CtrlContent.Width = newVal;
            this.CtrlContent.Height = newVal * 0.7;
        }
    }
}
