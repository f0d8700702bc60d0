using System.Linq;
using System.Windows.Controls;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 只能输入数字的文本框
    /// </summary>
    public class IntegerBox : TextBox
    {
        public IntegerBox()
        {
            this.PreviewTextInput += (sender, e) =>
            {
                e.Handled = !e.Text.All(char.IsDigit);
            };
        }
    }
}
