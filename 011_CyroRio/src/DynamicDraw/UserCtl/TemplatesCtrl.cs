using System.ComponentModel;
using System.Windows.Controls;

namespace DynamicDraw.UserCtl
{
    /// <summary>
    /// 控件库中一类控件模板的列表（ItemsSource 为 CtrlTemplate 集合），放在编辑器左侧的 Expander 中
    /// </summary>
    [DesignTimeVisible(false)]
    public class TemplatesCtrl : ListBox
    {
    }
}
