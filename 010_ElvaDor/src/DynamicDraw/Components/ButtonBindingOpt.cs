/*
 * Holds the settings a drawn button binds to: the text formatting inherited from TextOpt, plus a
 * static caption, tooltip, image path, and the command name, action name and parameter list sent
 * when the button is clicked. Only StaticText raises a change notification when set; the other
 * properties are plain auto-properties.
 */
using FenroRen.ObjM.JsObj;
using ElvaDor.Ctrls;
using CyroRio.ComponentsInterface;
using GARNOVIA.Common;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace DynamicDraw.Components
{
    public class ButtonBindingOpt : TextOpt
    {
        private string _StaticText;
        [Category("绑定")]
        [DisplayName("提示")]
        public string ToolTip
        {
            get;
            set;
        }

        [Category("绑定：静态")]
        [DisplayName("静态文字")]
        [Browsable(true), RefreshProperties(RefreshProperties.All), ReadOnly(false)]
        public string StaticText
        {
            get { return _StaticText; }
            set
            {
                _StaticText = value;
                // Raising the change by name lets bound views pick up the new caption, and
                // RefreshProperties.All makes the property grid re-read every property after an
                // edit.
                this.DataChanged("StaticText");
            }
        }

        /// <summary>
        /// Sent, with ActionName and Params, to ParamCtrl.Ctrl when the button is clicked.
        /// </summary>
        public string CmdName
        {
            get;
            set;
        }

        public string ActionName
        {
            get;
            set;
        }

        /// <summary>
        /// The file editor offers jpg, bmp and png images first, with a catch-all filter as a
        /// second choice.
        /// </summary>
        [Editor(typeof(FileEditor), typeof(FileEditor)), FileFilter("图片文件|*.jpg;*.bmp*;*.png|All files(*.*)|*.*")]
        public string ImageFilePath
        {
            get;
            set;
        }

        /// <summary>
        /// Passed through unchanged on click and may be null.
        /// </summary>
        public List<KeyValue> Params
        {
            get;
            set;
        }

        public ButtonBindingOpt()
        {
            // Only measurement points whose template has MeteType CTRL can be picked here; a null
            // point is rejected.
            this.MeteFilter = (meteObj) =>
                {
                    return meteObj != null && ((FenroRen.Template.Model.Mete)meteObj.Model.MeteTemplate).MeteType == FenroRen.Template.Model.METETYPE.CTRL;
                };
        }
    }
}
