using System;
using System.Collections;
using System.Windows.Controls;
using System.Windows.Input;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 搜索框：输入编码或名称后回车，由 SearchHanlder 查出匹配项列在下拉中；
    /// 只有一项时直接确认，否则在下拉中选一项确认（SelectItem，ConfirmSelected）
    /// </summary>
    public class SearchBox : ComboBox
    {
        public SearchBox()
        {
            this.IsEditable = true;
            this.IsTextSearchEnabled = false;
            this.StaysOpenOnEdit = true;
            this.PreviewKeyDown += SearchBox_PreviewKeyDown;
            this.DropDownClosed += SearchBox_DropDownClosed;
        }

        /// <summary>
        /// 按输入文字查找匹配项
        /// </summary>
        public Func<string, IList> SearchHanlder { get; set; }

        /// <summary>
        /// 确认选中的项
        /// </summary>
        public object SelectItem { get; private set; }

        /// <summary>
        /// 确认选中一项
        /// </summary>
        public event EventHandler ConfirmSelected;

        private void SearchBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return || this.SearchHanlder == null)
            {
                return;
            }
            e.Handled = true;
            if (this.IsDropDownOpen && this.SelectedItem != null)
            {
                this.IsDropDownOpen = false;
                return;
            }
            string text = this.Text;
            IList items = this.SearchHanlder(text);
            this.ItemsSource = items;
            this.Text = text;
            if (items != null && items.Count == 1)
            {
                Confirm(items[0]);
            }
            else
            {
                this.IsDropDownOpen = items != null && items.Count > 1;
            }
        }

        private void SearchBox_DropDownClosed(object sender, EventArgs e)
        {
            if (this.SelectedItem != null && this.SelectedItem != this.SelectItem)
            {
                Confirm(this.SelectedItem);
            }
        }

        private void Confirm(object item)
        {
            this.SelectItem = item;
            if (ConfirmSelected != null)
            {
                ConfirmSelected(this, EventArgs.Empty);
            }
        }
    }
}
