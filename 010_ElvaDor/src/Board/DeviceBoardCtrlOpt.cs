/*
 * Holds the options edited in the property grid for the device panel: font color (white by
 * default), background color (RGB 0,150,255 by default) and a background image file. The
 * attributes group these options under one category and give each a display name and an editor.
 * The image path passes through ComFunction.GetRunImagePath when it is set, so the stored value is
 * whatever that call returns.
 */
using ElvaDor.Ctrls;
using CyroRio.ComponentsInterface;
using CyroRio.Common;
using System.ComponentModel;
using System.Windows.Media;

namespace ElvaDor.Board
{
    [DisplayName("设备图形面板")]
    public class DeviceBoardCtrlOpt : DeviceBaseOpt
    {
        private Color _Foreground = Colors.White;
        private Color _Background = Color.FromRgb((byte)0, (byte)150, byte.MaxValue);
        private string _BackgroundFilePath;

        [Category("外观")]
        [DisplayName("字体颜色")]
        public Color Foreground
        {
            get
            {
                return this._Foreground;
            }
            set
            {
                this._Foreground = value;
            }
        }

        [Category("外观")]
        [DisplayName("背景颜色")]
        public Color Background
        {
            get
            {
                return this._Background;
            }
            set
            {
                this._Background = value;
            }
        }

        [Editor(typeof(FileEditor), typeof(FileEditor))]
        [DisplayName("背景图片")]
        [Category("外观")]
        [FileFilter("图片文件|*.jpg;*.bmp*;*.png")]
        public string BackgroundFilePath
        {
            get
            {
                return this._BackgroundFilePath;
            }
            set
            {
                // Because of this conversion, reading the property back may give a different
                // string from the one assigned.
                this._BackgroundFilePath = ComFunction.GetRunImagePath(value);
            }
        }
    }
}
