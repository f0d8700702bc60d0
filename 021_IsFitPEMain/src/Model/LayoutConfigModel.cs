/*
 * Describes one grid cell of a saved layout: the layout number, the zero-based row and column, the
 * spans and the class name of the control to show there. The control itself is never stored; it is
 * rebuilt from ControlClassName on each read. AreaStationLayoutConfigModel adds only its own
 * XmlNode mapping.
 */
using TelsaFen.Common;
using Newtonsoft.Json;
using System.Windows.Controls;

namespace IsFitPEMain.Model
{
    /// <summary>
    /// 格线布局配置
    /// </summary>
    public class LayoutConfigModel
    {
        /// <summary>
        /// Id
        /// </summary>
        [XmlAttribute]
        public string Id
        {
            // Derived, not stored: GridNum 4, row 1, column 0 gives "4-1-0", so entries for the
            // same cell of the same layout share an Id.
            get { return string.Format("{0}-{1}-{2}", this.GridNum, this.GridRow, this.GridColumn); }
        }

        /// <summary>
        /// 布局格式
        /// </summary>
        [XmlAttribute]
        public int GridNum { get; set; }

        /// <summary>
        /// 格网子控件所在的行(从0开始)
        /// </summary>
        [XmlAttribute]
        public int GridRow { get; set; }

        /// <summary>
        /// 格网子控件所在的列(从0开始)
        /// </summary>
        [XmlAttribute]
        public int GridColumn { get; set; }

        /// <summary>
        /// 格网子控件 行跨度
        /// </summary>
        [XmlAttribute]
        public int RowSpan { get; set; }

        /// <summary>
        /// 格网子控件 列跨度
        /// </summary>
        [XmlAttribute]
        public int ColumnSpan { get; set; }

        /// <summary>
        /// control cfg
        /// </summary>
        [XmlAttribute]
        public string ControlClassName { get; set; }

        /// <summary>
        /// Kept out of JSON so that only the class name is saved.
        /// </summary>
        [JsonIgnore]
        public Control Control
        {
            get
            {
                if (!string.IsNullOrEmpty(ControlClassName))
                {
                    // A new instance is created on every read; an empty class name, or an object
                    // that is not a Control, gives null.
                    return ReflexHelper.CreateInstance(ControlClassName) as Control;
                }

                return null;
            }
        }
    }

    /// <summary>
    /// 区域布局配置
    /// </summary>
    [XmlNode("AreaStationLayoutConfig", "LayoutConfig")]
    public class AreaStationLayoutConfigModel : LayoutConfigModel
    {

    }
}
