/*
 * Font settings shared by text-style controls: family, size and colour, each setter raising
 * DataChanged so bound views refresh. The family is held once in _FontName and exposed two ways.
 * FontFamily is for the property grid and is excluded from XML. FontName is the string form that
 * is serialized and rebuilds the FontFamily when it is set. FontBrush is derived from FontColor on
 * every read.
 */
using ElvaDor.Ctrls;
using System;
using System.ComponentModel;
using System.Windows.Media;

using System.Xml.Serialization;

namespace DynamicDraw.Components
{
    public class TextOpt : MeteBaseOpt
    {
        #region Attribute Fields

        /// <summary>
        /// Backs both FontFamily and FontName, and holds a FontFamily object rather than a string.
        /// </summary>
        private FontFamily _FontName;
        private double _FontSize;

        #endregion Attribute Fields

        #region Attributes

        [Category("字体"), DisplayName("字体名称"), XmlIgnore]
        public FontFamily FontFamily
        {
            get
            {
                return _FontName;
            }
            set
            {
                _FontName = value;
                // One field backs both properties, so both names are notified.
                this.DataChanged("FontFamily");
                this.DataChanged("FontName");
            }
        }

        [Browsable(false)]
        public string FontName
        {
            get
            {
                // An unset family reads as an empty string instead of null.
                if (_FontName == null)
                {
                    return "";
                }
                else
                {
                    return _FontName.ToString();
                }
            }
            set
            {
                // Rebuilds the family from its name, which is how a deserialized string becomes a
                // usable FontFamily again.
                this._FontName = new FontFamily(value);
                this.DataChanged("FontName");
            }
        }

        [Category("字体"), DisplayName("字体大小")]
        public double FontSize
        {
            get
            {
                return _FontSize;
            }
            set
            {
                _FontSize = value;
                this.DataChanged("FontSize");
            }
        }
        [Category("字体")]
        [DisplayName("字体颜色")]
        public System.Windows.Media.Color FontColor
        {
            get { return _FontColor; }
            set
            {
                _FontColor = value;
                this.DataChanged("FontColor");
                // FontBrush is computed from this colour, so its listeners are told too.
                this.DataChanged("FontBrush");
            }
        }

        public Brush FontBrush
        {
            get
            {
                // A new brush is built on each read and is never null.
                return new SolidColorBrush(_FontColor);
            }
        }
        /// <summary>
        /// Controls that never set a colour draw in black.
        /// </summary>
        private Color _FontColor = System.Windows.Media.Colors.Black;
        #endregion Attributes

    }
}
