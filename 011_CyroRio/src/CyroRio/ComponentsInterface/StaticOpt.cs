/*
 * Holds the editable options of a static text element: text, font, colors and tooltip, grouped and
 * labeled for a property grid by the Category and DisplayName attributes. Setters call DataChanged
 * with the property names whose values change. FontFamily itself is excluded from XML
 * serialization, and the hidden FontName string carries the font instead.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using System.Windows.Media;

namespace CyroRio.ComponentsInterface
{
    public class StaticOpt : IsFitDomain.Interface.BindingOpt
    {
        double _FontSize = 13;
        FontFamily _FontName;
        Color _FontColor = Colors.Black;
        Color _BackgroundColor = Colors.Transparent;
        public string StaticText { get; set; }

        [Category("字体")]
        [DisplayName("字体名称")]
        [XmlIgnore]
        public FontFamily FontFamily
        {
            get { return _FontName; }
            // Changing the family also changes the FontName text, so both names are raised.
            set { _FontName = value; DataChanged("FontFamily"); DataChanged("FontName"); }
        }

        [Browsable(false)]
        public string FontName
        {
            get
            {
                // A null family is reported as an empty string, which StaticText treats as no
                // font.
                if (_FontName == null) return "";
                else return _FontName.ToString();
            }
            set
            {
                // Assigning a name rebuilds the family from it; only FontName is raised here.
                _FontName =  new FontFamily(value);
                DataChanged("FontName");
            }
        }

        [Category("字体")]
        [DisplayName("字体大小")]
        public double FontSize
        {
            get
            {
                return _FontSize;
            }
            set
            {
                _FontSize = value; DataChanged("FontSize");
            }
        }

        [Category("绑定")]
        [DisplayName("提示")]
        public string ToolTip
        {
            get;
            set;
        }

        [Category("字体")]
        [DisplayName("字体颜色")]
        public Color FontColor
        {
            get
            {
                return _FontColor;
            }
            set
            {
                _FontColor = value;
                DataChanged("FontColor");
                // FontBrush is computed from this color, so it is raised too.
                DataChanged("FontBrush");
            }
        }

        [Category("字体")]
        [DisplayName("背景颜色")]
        public Color BackgroundColor
        {
            get
            {
                return _BackgroundColor;
            }
            set { _BackgroundColor = value; DataChanged("BackgroundColor"); }
        }
        [Browsable(false)]
        public Brush FontBrush
        {
            get
            {
                if (_FontColor != null) return new SolidColorBrush(_FontColor); else return new SolidColorBrush(Colors.Black);
            }
        }
    }
}
