/*
 * Exports a list of objects to an .xls workbook. Properties marked with ExcelColumn become
 * columns, and each column's title comes from looking up its key in the language service. The
 * first sheet row holds those titles, and each object fills the next row with its values as text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace TelsaFen.Common
{
    /// <summary>
    /// 导出到 Excel 的列：参数是列标题的语言键
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ExcelColumnAttribute : Attribute
    {
        public ExcelColumnAttribute(string key)
        {
            this.Key = key;
        }

        public string Key { get; private set; }
    }

    /// <summary>
    /// 把对象列表导出为 Excel 文件（.xls）
    /// </summary>
    public static class ExcelHelperEx
    {
        /// <summary>
        /// 每个带 ExcelColumn 的属性一列（按声明顺序），首行为列标题，其后每个对象一行
        /// </summary>
        public static bool Export<T>(string fileName, List<T> rows)
        {
            // Public properties include static ones here. MetadataToken order generally follows
            // declaration order within a single type.
            List<PropertyInfo> columns = typeof(T).GetProperties()
                .Where(p => p.GetCustomAttribute<ExcelColumnAttribute>() != null)
                .OrderBy(p => p.MetadataToken)
                .ToList();
            IWorkbook workbook = new HSSFWorkbook();
            ISheet sheet = workbook.CreateSheet();
            IRow header = sheet.CreateRow(0);
            for (int i = 0; i < columns.Count; i++)
            {
                // A key with no registered string appears as the key itself.
                header.CreateCell(i).SetCellValue(IsFitLanguageService.GetString(columns[i].GetCustomAttribute<ExcelColumnAttribute>().Key));
            }
            for (int r = 0; r < rows.Count; r++)
            {
                // The row for object r is written to sheet row r + 1, below the header.
                IRow row = sheet.CreateRow(r + 1);
                for (int i = 0; i < columns.Count; i++)
                {
                    object value = columns[i].GetValue(rows[r], null);
                    // Null becomes an empty cell. All values are written as strings, so numbers
                    // and dates are stored as text.
                    row.CreateCell(i).SetCellValue(value == null ? string.Empty : value.ToString());
                }
            }
            // FileMode.Create overwrites any existing file.
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                workbook.Write(stream);
            }
            // The return value is always true; any I/O or reflection error is thrown to the caller
            // instead.
            return true;
        }
    }
}
