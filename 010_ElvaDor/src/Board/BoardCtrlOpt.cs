/*
 * Holds the designer-editable settings of a mete board panel: its colours, a background image path
 * and the class name of its content control. Category and DisplayName group these for a property
 * grid. BoardCtrlTemplate.SetOpt copies the values onto the panel and writes CtrlName back from
 * the created content.
 */
using DynamicDraw;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.VM;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ElvaDor.Board {
    /// <summary>
    /// BoardOpt
    /// </summary>
    [DisplayName("量图形面板")]
    public class BoardCtrlOpt : ElvaDor.Ctrls.MeteBaseOpt {

        private Color _Foreground = Colors.White;
        [Category("外观")]
        [DisplayName("字体颜色")]
        public Color Foreground {
            get { return _Foreground; }
            set {
                _Foreground = value;
            }
        }

        private Color _Background = Color.FromRgb(0, 60, 90);
        [Category("外观")]
        [DisplayName("背景颜色")]
        public Color Background {
            get { return _Background; }
            set {
                _Background = value;
            }
        }

        /// <summary>
        /// An alpha of 0 makes the default border fully transparent.
        /// </summary>
        private Color _BorderColor = Color.FromArgb(0, 255, 255, 255);
        [Category("外观")]
        [DisplayName("边框颜色")]
        public Color BorderColor {
            get { return _BorderColor; }
            set {
                _BorderColor = value;
            }
        }

        private string _BackgroundFilePath;
        [Category("外观")]
        [DisplayName("背景图片")]
        [CyroRio.ComponentsInterface.FileFilter("图片文件|*.jpg;*.bmp*;*.png")]
        [Editor(typeof(CyroRio.ComponentsInterface.FileEditor),
            typeof(CyroRio.ComponentsInterface.FileEditor))]
        public string BackgroundFilePath {
            get {
                return _BackgroundFilePath;
            }
            set {
                // The stored path is whatever GetRunImagePath returns for the chosen value, not
                // the raw value.
                _BackgroundFilePath = CyroRio.Common.ComFunction.GetRunImagePath(value);
            }
        }

        /// <summary>
        /// Holds a full type name that MeteBoardPanel instantiates by reflection; an empty value
        /// means no content is created.
        /// </summary>
        private string _BoardClassName = string.Empty;
        [Category("面板")]
        [DisplayName("面板内容")]
        [Editor(typeof(ElvaDor.ObjMUI.BoardViewBox), typeof(ElvaDor.ObjMUI.BoardViewBox))]
        public string BoardClassName {
            get { return _BoardClassName; }
            set {
                _BoardClassName = value;
            }
        }
        /// <summary>
        /// Hidden from the property grid. SetOpt fills it from the content control that was
        /// actually created.
        /// </summary>
        [Browsable(false)]
        public string CtrlName { get; set; }
    }
}
