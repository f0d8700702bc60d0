using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using FenroRen.Template.Model;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace PelvaTro.Converter
{
    /// <summary>
    /// 报警 表达式值 等 在报警消除时的按钮状态。
    /// </summary>
    public class AlarmOperaterEnableConverter : IValueConverter
    {
        /// <summary>
        /// Enables a button only for an alarm mete whose Id is not "0" and whose Value contains
        /// "BEGIN" or "1"; every other input gives false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            MeteVM mvm = value as MeteVM;
            if (mvm != null)
            {
                // Direct cast, so MeteTemplate must be a Mete here or the conversion throws.
                Mete mete = (Mete)mvm.Model.MeteTemplate;
                if (mete.MeteType == METETYPE.ALARM)
                {
                    if (mvm.Model.Id == "0")//如果超时，是不能操作的
                    {
                        return false;
                    }
                    //清理和发布配置不能点击 。 自动新增与清理都可以点击。与app 的报警完全一致
                    if (mvm.Model.Value.Contains("BEGIN") || mvm.Model.Value.Contains("1"))
                    {
                        return true;
                    }
                    // Contains is ordinal and case-sensitive, so "begin" in lower case does not
                    // enable the button.
                    return false;

                }
            }
            return false;
        }

        /// <summary>
        /// One-way only; the enabled state is never written back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
