/*
 * Holds the settings for a curve line control: a path data string hidden from the property grid,
 * plus a curve color and a size shown under the appearance category. Each setter only stores its
 * value in the backing field, with no checks and no change event.
 */
using System.ComponentModel;
using DiagramDesigner;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Markup;
using CyroRio.ComponentsInterface;


namespace ElvaDor.Ctrls
{
    public class CurveLintCtrlOpt : MeteBaseOpt
    {
       private string _PathData;
        /// <summary>
        /// Defaults give an orange-red curve one unit thick until the property grid changes them.
        /// </summary>
        private Color _PathColor = Colors.OrangeRed;
        private int _PathSize = 1;

        public CurveLintCtrlOpt()
        {
           
        }
        /// <summary>
        /// Kept out of the property grid; the template converts this string into path geometry for
        /// the control.
        /// </summary>
        [Browsable(false)]
        public string PathData
        {
            get
            {
                return _PathData;
            }

            set
            {
                _PathData = value;
            }
        }

        [CategoryAttribute("外观"), DisplayName("曲线颜色")]
        public Color PathColor
        {
            get
            {
                return _PathColor;
            }

            set
            {
                _PathColor = value;
            }
        }

        /// <summary>
        /// Copied as-is onto the control's StrokeThickness, so zero or negative values are not
        /// rejected here.
        /// </summary>
        [CategoryAttribute("外观"), DisplayName("曲线大小")]
        public int PathSize
        {
            get
            {
                return _PathSize;
            }

            set
            {
                _PathSize = value;
            }
        }
    }
}
