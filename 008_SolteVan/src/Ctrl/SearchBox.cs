/*
 * Builds a text box with a pop-up result list, all in code. Each text change calls SearchHanlder
 * with the current text and shows the returned items. The pop-up opens only when at least one item
 * comes back. Confirming copies the list's selected item into SelectItem, closes the pop-up and
 * raises ConfirmSelected. The user confirms by releasing the mouse on the list or pressing Enter
 * in it.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 搜索框：输入文字由 SearchHanlder 查找，结果在下拉列表中；点选或回车确认一项后触发 ConfirmSelected
    /// </summary>
    public class SearchBox : UserControl
    {
        private readonly TextBox textBox;
        private readonly ListBox resultList;
        private readonly Popup popup;

        public SearchBox()
        {
            textBox = new TextBox();
            textBox.TextChanged += TextBox_TextChanged;

            resultList = new ListBox();
            resultList.DisplayMemberPath = "Name";
            resultList.MouseLeftButtonUp += (sender, e) => Confirm();
            resultList.KeyDown += (sender, e) =>
            {
                if (e.Key == Key.Enter)
                {
                    Confirm();
                }
            };

            popup = new Popup();
            popup.PlacementTarget = textBox;
            // With StaysOpen false, a click outside closes the list without confirming anything.
            popup.StaysOpen = false;
            popup.MaxHeight = 300;
            popup.Child = resultList;
            // Binding MinWidth to the text box's ActualWidth keeps the drop-down at least as wide
            // as the box as it resizes.
            popup.SetBinding(Popup.MinWidthProperty, new System.Windows.Data.Binding("ActualWidth") { Source = textBox });

            Grid grid = new Grid();
            grid.Children.Add(textBox);
            grid.Children.Add(popup);
            this.Content = grid;
        }

        /// <summary>
        /// 按输入文字查找，返回候选项
        /// </summary>
        public Func<string, IList> SearchHanlder { get; set; }

        /// <summary>
        /// 确认的项
        /// </summary>
        public object SelectItem { get; private set; }

        /// <summary>
        /// 确认选中一项
        /// </summary>
        public event EventHandler ConfirmSelected;

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // With no handler set, items is null. The list is then cleared and the pop-up closes.
            IList items = SearchHanlder == null ? null : SearchHanlder(textBox.Text);
            resultList.ItemsSource = items;
            popup.IsOpen = items != null && items.Count > 0;
        }

        private void Confirm()
        {
            // A click on empty list space, or Enter with nothing selected, does nothing and keeps
            // the previous SelectItem.
            if (resultList.SelectedItem == null)
            {
                return;
            }
            SelectItem = resultList.SelectedItem;
            popup.IsOpen = false;
            if (ConfirmSelected != null)
            {
                ConfirmSelected(this, EventArgs.Empty);
            }
        }
    }
}
