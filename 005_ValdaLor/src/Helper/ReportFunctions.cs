/*
 * Provides helpers and data holders for report printing. ReportFunctions finds report files in a
 * Reports folder under the application base directory, converts pixel widths to inches, and lays
 * out query conditions as text rows. GetConditionText measures the longest key and value with
 * GetTextWidth to decide how many key/value pairs fit across the page. It then uses the counts
 * from GetTextUtf8BytesCount as padding widths so that the pairs line up in columns. ReportSource
 * and ReportData carry a report's file, names, data sources, parameters and conditions, and
 * ReportFixedParameters holds constant parameter names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace ValdaLor.Helper
{
    public static class ReportFunctions
    {
        /// <summary>
        /// Path.Combine returns fileName unchanged when it is already a rooted path, so only
        /// relative names are placed under the Reports folder.
        /// </summary>
        public static string GetReportFullName(string fileName)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports", fileName);
        }
        /// <summary>
        /// C#编写的报表不让修改
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool IsReportCanDesigner(string fileName)
        {
            // This is a substring test, so any name containing ".cs" anywhere returns false, not
            // only names ending in that extension.
            if (fileName.Contains(".cs"))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Divides by the pixels-per-inch rate and rounds to three decimals; for example, if the
        /// rate were 100, then 250 pixels would give 2.5.
        /// </summary>
        public static float PixelToInch(int pixel)
        {
            //一英寸屏幕长度等于96.77点
            return (float)Math.Round((pixel / ActiveReport.ReportDef.ReportUnits.InchToPixelRate),3);
        }
        

        /// <summary>
        /// Estimates a column width in inches from the longest entry, counted in UTF-8 bytes. Each
        /// entry is cast to string, so the caller must filter out null items first.
        /// </summary>
        public static float GetTextWidth(IEnumerable collections)
        {
            int maxWidth = 0;            
            foreach (string item in collections)
            {
                byte[] utf8bytes = Encoding.UTF8.GetBytes(item);
                if (utf8bytes.Length > maxWidth)
                {
                    maxWidth = utf8bytes.Length;
                }
            }
            // An empty collection returns 0. Otherwise two bytes are added as margin and each byte
            // is treated as 6.4 pixels; for example, a longest entry of 10 bytes gives 12 * 6.4 =
            // 76.8, rounded up to 77 pixels before conversion.
            if (maxWidth > 0)
            {
                maxWidth += 2;
                return PixelToInch((int)Math.Ceiling((maxWidth * 6.4)));
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Returns one string per printed row, each holding up to maxCountOneRow padded "key:
        /// value" pairs. Pairs with a null or empty value are skipped entirely.
        /// </summary>
        public static List<string> GetConditionText(Dictionary<string, string> dicCondition, float printPageWidth)
        {
            //计算数据列的宽度
            float keyWidth = GetTextWidth(dicCondition.Keys);
            float valueWidth = GetTextWidth(dicCondition.Values.Where(v => v != null));
            #region 获取查询条件集合
            //注：DataDynamics.ActiveReports.LG.so 方法  TextRenderEx.GetCharSet(float,float,char) 只针对宽字符处理，对窄字符(半角)无效			
            //1.求key字段最大utf8字符占用字节
            int keyMaxUtf8BytesCount = GetTextUtf8BytesCount(dicCondition.Keys) + 1;
            //2.求value字段最大utf8字符占用字节
            int valueMaxUtf8BytesCount = GetTextUtf8BytesCount(dicCondition.Values.Where(v => v != null));
            /**
             * 3.使用1和2的字节数填充对齐，确保一列输出内容对齐显示  
             * 解决输出内容实际长度和设计长度不一致时输出内容未对齐显示的问题
             */
            //一行最大条件个数
            int maxCountOneRow = (int)Math.Floor((printPageWidth / (keyWidth + valueWidth)));
            List<string> lstCondition = new List<string>();
            int currentCountOneRow = 0;
            string key;
            foreach (var item in dicCondition)
            {
                if (!string.IsNullOrEmpty(item.Value))
                {
                    // If the page is narrower than one pair, maxCountOneRow is 0, so this resets
                    // on every pair and each condition gets a row of its own. For example, a width
                    // of 8 with key 1.2 and value 2.5 gives floor(8 / 3.7) = 2 pairs per row.
                    if (currentCountOneRow >= maxCountOneRow)
                    {
                        currentCountOneRow = 0;
                    }
                    if (currentCountOneRow == 0)
                    {
                        lstCondition.Add(string.Empty);
                    }
                    key = item.Key + ": ";
                    // Keys are right-aligned and values left-aligned to the byte-based widths. For
                    // example, with a longest key "名称" (6 bytes, so the width is 7), the
                    // 4-character text "名称: " gets 3 leading spaces.
                    lstCondition[lstCondition.Count - 1] = lstCondition[lstCondition.Count - 1] +
                           key.PadLeft(keyMaxUtf8BytesCount, ' ') +
                           item.Value.PadRight(valueMaxUtf8BytesCount, ' ');
                    currentCountOneRow++;
                }
            }
            return lstCondition;
            #endregion
        }

        /// <summary>
        /// 获取最长的字符串占用UTF8字节数
        /// </summary>
        /// <param name="keyCollection"></param>
        /// <returns></returns>
        private static int GetTextUtf8BytesCount(IEnumerable keyCollection)
        {
            // The longest string is chosen by character count, and on ties the first one wins. The
            // result is that string's UTF-8 byte length, and an empty collection yields 0.
            string keyMaxUtf8Str = string.Empty;
            foreach (string item in keyCollection)
            {
                if (item.Length > keyMaxUtf8Str.Length)
                {
                    keyMaxUtf8Str = item;
                }
            }
            byte[] utf8bytes = Encoding.UTF8.GetBytes(keyMaxUtf8Str);
            return utf8bytes.Length;
        }
    }

    /// <summary>
    /// Describes one report request: its file, names, the user, data sources, parameters and
    /// condition pairs.
    /// </summary>
    public class ReportSource
    {
        public string ReportFileName { get; set; }
        public string ReportID { get; set; }
        public string ReportName { get; set; }
        public string ReportUser { get; set; }
        public List<ReportData> DataSources { get; set; }
        public List<ReportData> ReportParams { get; set; }
        /// <summary>
        /// 为了能够对应打印模版的 
        /// </summary>
        public Dictionary<string, string> ReportConditions { get; set; }

        /// <summary>
        /// Creates empty collections so callers can add items without null checks. ReportID and
        /// ReportUser are left null.
        /// </summary>
        public ReportSource()
        {
            this.DataSources=new List<ReportData>();
            this.ReportParams = new List<ReportData>();
            this.ReportConditions = new Dictionary<string, string>();           
            this.ReportFileName = string.Empty;
            this.ReportName = string.Empty;
        }
    }

    /// <summary>
    /// A named value used both as a data source entry and as a report parameter.
    /// </summary>
    public class ReportData
    {
        /// <summary>
        /// FastReport可以没有数据源(如系统表--超期警示报表)。
        /// </summary>
        public string DataSourceName { get; set; }
        /// <summary>
        /// 参数名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 参数值
        /// </summary>
        public object Value { get; set; }
    }

    /// <summary>
    /// 固定不变的参数
    /// </summary>
    public class ReportFixedParameters
    {
        /// <summary>
        /// 报表时间
        /// </summary>
        public const string ReportTime = "ReportTime";
        /// <summary>
        /// 报表编制人
        /// </summary>
        public const string ReportUser = "ReportUser";
        /// <summary>
        /// 条件
        /// </summary>
        public const string Condition = "Condition";       
    }
}
