/*
 * Holds the aggregate settings for one report group: which bound fields are summed, averaged, or
 * reduced to their minimum or maximum. The Sum, Avg, Min and Max calls build the field lists, and
 * FixedToColumns then resolves each field to the report column with the same DataFiled and records
 * its function per column. FixedToColumns then orders the results by ColumnIndex. RowSpan counts
 * the distinct rows those columns occupy, so FixedToColumns must run before RowSpan is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.ActiveReports.SectionReportModel;

namespace ValdaLor.ActiveReport
{
    public class DynamicGroup
    {
        /// <summary>
        /// 用于辅助计算跨行数量
        /// </summary>
        private int rowSpan = 0;

        /// <summary>
        /// 指定显示的组名(设置到固定的列上)
        /// </summary>
        internal string DisplayText { get; set; }
        /// <summary>
        /// 分组的绑定字段
        /// </summary>
        internal string DataFiled { get; set; }
        /// <summary>
        /// 指定需要进行求和计算的字段名
        /// </summary>
        internal List<string> SumFileds { get; set; }
        /// <summary>
        /// 指定需要进行求平均值计算的字段名
        /// </summary>
        internal List<string> AvgFileds { get; set; }
        /// <summary>
        /// 指定需要进行求最小值计算的字段名
        /// </summary>
        internal List<string> MinFileds { get; set; }
        /// <summary>
        /// 指定需要进行求最大值计算的字段名
        /// </summary>
        internal List<string> MaxFileds { get; set; }
        /// <summary>
        /// 记录需要进行统计的列
        /// </summary>
        internal Dictionary<DynamicColumn, SummaryFunc> FuncColumns { get; set; }

        /// <summary>
        /// 指定行组需要合并的行的数量
        /// </summary>
        internal int RowSpan 
        {
            get 
            {
                // Zero marks the count as not yet computed. An empty FuncColumns keeps recomputing
                // on each read, but once the count is nonzero it is cached and does not reflect
                // columns added by a later FixedToColumns. For example, mapped columns on RowIndex
                // 0, 0 and 1 give 2.
                if (this.rowSpan == 0)
                {
                    List<int> rows = new List<int>();
                    foreach (DynamicColumn key in this.FuncColumns.Keys)
                    {
                        if (!rows.Contains(key.RowIndex))
                            rows.Add(key.RowIndex);
                    }
                    this.rowSpan = rows.Count;
                }
                return this.rowSpan;
            } 
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="displayText">指定显示的组名(设置到固定的列上)</param>
        /// <param name="dataFiled">分组的绑定字段</param>
        public DynamicGroup(string displayText, string dataFiled)
        {
            this.DisplayText = displayText;
            this.DataFiled = dataFiled;
            this.SumFileds = new List<string>();
            this.AvgFileds = new List<string>();
            this.MinFileds = new List<string>();
            this.MaxFileds = new List<string>();
            this.FuncColumns = new Dictionary<DynamicColumn, SummaryFunc>();
        }

        // 组绑定字段求和
        // 绑定字段必须是数值类型
        public void Sum(params string[] dataFileds)
        {
            if (dataFileds != null)
            {
                foreach (string dataFiled in dataFileds)
                {
                    if (!this.SumFileds.Contains(dataFiled))
                        this.SumFileds.Add(dataFiled);
                }
            }
        }

        // 组绑定字段求平均值
        // 绑定字段必须是数值类型
        public void Avg(params string[] dataFileds)
        {
            if (dataFileds != null)
            {
                foreach (string dataFiled in dataFileds)
                {
                    if (!this.AvgFileds.Contains(dataFiled))
                        this.AvgFileds.Add(dataFiled);
                }
            }
        }

        // 组绑定字段最小值计算
        // 绑定字段必须是数值类型
        public void Min(params string[] dataFileds)
        {
            if (dataFileds != null)
            {
                foreach (string dataFiled in dataFileds)
                {
                    if (!this.MinFileds.Contains(dataFiled))
                        this.MinFileds.Add(dataFiled);
                }
            }
        }

        // 组绑定字段最大值计算
        // 绑定字段必须是数值类型
        public void Max(params string[] dataFileds)
        {
            if (dataFileds != null)
            {
                foreach (string dataFiled in dataFileds)
                {
                    if (!this.MaxFileds.Contains(dataFiled))
                        this.MaxFileds.Add(dataFiled);
                }
            }
        }

        /// <summary>
        /// 查找指定统计的字段分别应该被放置到哪个列上
        /// </summary>
        /// <param name="report"></param>
        public void FixedToColumns(DynamicReport report)
        {
            // Columns are dictionary keys compared by reference, and a column that already has a
            // function keeps it. Fields with no matching column are skipped without error.
            Action<List<string>, SummaryFunc> fixedColumns = new Action<List<string>, SummaryFunc>((fileds, func) =>
                {
                    DynamicColumn column = null;
                    foreach (string filed in fileds)
                    {
                        column = GetColumn(report, filed);
                        if (column != null && !this.FuncColumns.ContainsKey(column))
                            this.FuncColumns[column] = func;
                    }
                });

            // The call order sets the precedence: a field listed under both Sum and Avg ends up
            // with Sum, and Max only applies to columns not already claimed.
            fixedColumns(this.SumFileds, SummaryFunc.Sum);
            fixedColumns(this.AvgFileds, SummaryFunc.Avg);
            fixedColumns(this.MinFileds, SummaryFunc.Min);
            fixedColumns(this.MaxFileds, SummaryFunc.Max);

            //在FuncColumns中的每个列进行排序
            this.SortFuncColumns();
        }

        /// <summary>
        /// 在FuncColumns中的每个列进行排序
        /// </summary>
        private void SortFuncColumns() 
        {
            // The dictionary is rebuilt in ascending ColumnIndex order. OrderBy is stable, so
            // columns with equal indexes keep their earlier relative order.
            Dictionary<DynamicColumn, SummaryFunc> sortFuncColumns = this.FuncColumns.OrderBy(item => item.Key.ColumnIndex).ToDictionary(k => k.Key, v => v.Value);
            this.FuncColumns = sortFuncColumns;
        }

        /// <summary>
        /// 根据指定的字段名查找响应的列(要求进行统计字段对应的列已经存在)
        /// </summary>
        /// <param name="dataFiled"></param>
        /// <returns></returns>
        private DynamicColumn GetColumn(DynamicReport report, string dataFiled)
        {
            // Rows are scanned in order, then the columns within each row, with ordinal string
            // equality. Only the first column bound to a field is returned, so a second column
            // with the same field never gets a function.
            foreach (DynamicRow row in report.Rows)
            {
                foreach (DynamicColumn column in row.Columns)
                {
                    if (column.DataFiled == dataFiled)
                        return column;
                }
            }
            // A null result tells FixedToColumns to skip the field.
            return null;
        }
    }
}
