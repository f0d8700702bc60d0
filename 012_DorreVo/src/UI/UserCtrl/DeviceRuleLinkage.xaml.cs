/*
 * Builds the device rule linkage panel. The constructor creates a new DeviceRuleLinkageVM and sets
 * it as the DataContext, so the control's XAML bindings resolve against that view model. The
 * converter beside it yields null for every value and refuses conversion back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DorreVo.VM;
using DorreVo.Manager;
using GARNOVIA.Common;
using DorreVo.Model;
using DorreVo.jsObj;

namespace DorreVo.UI.UserCtrl
{
    /// <summary>
    /// DeviceRuleLinkage.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceRuleLinkage : UserControl
    {
        public DeviceRuleLinkage()
        {
            InitializeComponent();
            VM.DeviceRuleLinkageVM deviceRuleLinkageVM = new VM.DeviceRuleLinkageVM();
            this.DataContext = deviceRuleLinkageVM;
        }
    }

    class LinkageRuleConveter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Every binding through this converter gets null, whatever the input or parameter.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Throwing here means the converter only works in bindings that never write back to
            // the source.
            throw new NotSupportedException();
        }
    }
}
