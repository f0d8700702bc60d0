using System.Windows;
using System.Windows.Controls;

namespace SolteVan.Helper
{
    /// <summary>
    /// 鼠标滚动事件处理者
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void ScrollItemChangedEventHandler(object sender, ScrollItemChangedEventArgs e);
}
