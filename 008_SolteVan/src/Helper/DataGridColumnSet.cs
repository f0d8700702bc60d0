using System;

namespace SolteVan.Helper
{
    /// <summary>
    /// DataGridColumn 的选项设置,仅存储了DataGridColumn 的关键属性
    /// </summary>
    public class DataGridColumnSet
    {
        #region Member Properties
        /// <summary>
        /// 在DataGridColumnSetCollection对象的位置
        /// </summary>
        public int DisplayIndex { get; set; }

        /// <summary>
        /// Object.Header.ToString()
        /// </summary>
        public string ColumnText { get; set; }
        #endregion

        #region Ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="DataGridColumnSet"/> class.
        /// </summary>
        public DataGridColumnSet()
        {
            // This starts as empty, not null, so header text comparisons need no null check.
            this.ColumnText = string.Empty;
        }
        #endregion
    }
}
