/*
 * Holds a title, an embedded report resource name, named data sources and named parameters for a
 * built-in report, with each source or parameter stored as a ReportParam name/value pair.
 */
using System.Collections.Generic;


namespace ValdaLor.Helper
{
    /// <summary>
    /// 微软内置报表数据源
    /// </summary>
    public class MsReportSource
    {
        public string ReportTitle { set; get; }

        /// <summary>
        /// 报表资源全名（MsReport文件夹下的XXX.rdlc）
        /// </summary>
        public string ReportEmbeddedResource { set; get; }

        /// <summary>
        /// 数据源
        /// </summary>
        public List<ReportParam> DataSource { private set; get; }

        /// <summary>
        /// 报表Params参数
        /// </summary>
        public List<ReportParam> ReportParams { private set; get; }

        /// <summary>
        /// The lists start empty and are only replaced here, so callers can append to them without
        /// null checks.
        /// </summary>
        public MsReportSource()
        {
            this.ReportEmbeddedResource = string.Empty;
            this.DataSource = new List<ReportParam>();
            this.ReportParams = new List<ReportParam>();
        }

        /// <summary>
        /// 添加数据源
        /// </summary>
        /// <param name="sourceName"></param>
        /// <param name="source"></param>
        public void AddSource(string sourceName, object source)
        {
            // Names are not checked, so adding the same name twice keeps both entries in order.
            ReportParam  param = new ReportParam()
            {
                Name = sourceName,
                Value = source
            };
            DataSource.Add(param);
        }
    }

    /// <summary>
    /// 微软内置报表参数
    /// </summary>
    public class ReportParam
    {
        public string Name { get; set; }

        public object Value { get; set; }
    }
}
