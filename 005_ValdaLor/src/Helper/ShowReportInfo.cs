/*
 * Keeps a static, process-wide list of report windows registered under a name, so any code can add
 * a window, look it up by name or remove it. Lookups compare names with Equals and take the first
 * match, so a duplicate name added later is shadowed by the earlier one.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace ValdaLor.Helper
{
    /// <summary>
    /// 全屏显示报表页面管理
    /// </summary>
    public static class FullReportHelper
    {
        static List<ShowReportInfo> lstReportInfos;

        static FullReportHelper()
        {
            lstReportInfos = new List<ShowReportInfo>();
        }

        /// <summary>
        /// 增加报表页面
        /// </summary>
        /// <param name="name">窗口名称</param>
        /// <param name="window">窗口对象</param>
        public static void Add(string name, Window window)
        {
            // Add does not check for an existing name; the new entry goes to the end of the list.
            ShowReportInfo reportInfo = new ShowReportInfo()
            {
                Name = name,
                Window = window
            };
            lstReportInfos.Add(reportInfo);
        }

        /// <summary>
        /// 移除报表页面
        /// </summary>
        /// <param name="name">窗口名称</param>
        public static void Remove(string name)
        {
            // Only the first entry with that name is removed; an unknown name does nothing.
            ShowReportInfo reportInfo = lstReportInfos.Find(item => item.Name.Equals(name));
            if (reportInfo != null)
            {
                lstReportInfos.Remove(reportInfo);
            }

        }

        /// <summary>
        /// 获取报表页面
        /// </summary>
        /// <param name="name">窗口名称</param>
        /// <returns></returns>
        public static ShowReportInfo Get(string name)
        {
            // Returns null when no entry has that name.
            return lstReportInfos.Find(item => item.Name.Equals(name));            
        }
   
    }

    /// <summary>
    /// 报表信息
    /// </summary>
    public class ShowReportInfo
    {
        /// <summary>
        /// 唯一名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 报表窗口
        /// </summary>
        public Window Window { get; set; }
    }
}
