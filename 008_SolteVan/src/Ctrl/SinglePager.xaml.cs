/*
 * Steps through a list of items one at a time with previous and next buttons, and reports the item
 * that becomes current through bubbling routed events. currentIndex is a 1-based position into
 * Items. SetPageControl recomputes the control's visibility, each button's visibility and the
 * tooltips from that position. Replacing Items, either directly or through SetItems, resets the
 * position to 1 through the property callback. The control collapses itself whenever fewer than
 * two items are present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GARNOVIA.Common;
using TelsaFen.Common;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// SinglePager.xaml 的交互逻辑
    /// </summary>
    public partial class SinglePager : UserControl
    {
        /// <summary>
        /// The default empty list comes from the metadata, so it is one instance shared by every
        /// SinglePager that never assigns Items. It makes the constructor's first SetPageControl
        /// call collapse the control.
        /// </summary>
        public static readonly DependencyProperty ItemsProperty =
            DependencyProperty.Register("Items", typeof(List<object>), typeof(SinglePager), new PropertyMetadata(new List<object>(), new PropertyChangedCallback(ItemsChanged_Callback)));

        public List<object> Items
        {
            get { return (List<object>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        /// <summary>
        /// The newly current item is passed as the event's Source, so handlers read the selected
        /// item from e.Source.
        /// </summary>
        public event RoutedEventHandler NextPageClick
        {
            add { this.AddHandler(NextPageClickEvent, value); }
            remove { this.RemoveHandler(NextPageClickEvent, value); }
        }
        public event RoutedEventHandler PrevPageClick
        {
            add { this.AddHandler(PrevPageClickEvent, value); }
            remove { this.RemoveHandler(PrevPageClickEvent, value); }
        }

        public static readonly RoutedEvent NextPageClickEvent = EventManager.RegisterRoutedEvent("NextPageClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SinglePager));
        public static readonly RoutedEvent PrevPageClickEvent = EventManager.RegisterRoutedEvent("PrevPageClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SinglePager));

        public SinglePager()
        {
            InitializeComponent();
            SetPageControl();
        }
        /// <summary>
        /// 1-based position: page n shows Items[n - 1].
        /// </summary>
        int currentIndex = 1;
        /// <summary>
        /// When Items is null it is replaced with an empty list. That assignment re-enters through
        /// ItemsChanged_Callback once before the SetPageControl below runs.
        /// </summary>
        public void OnItemsChanged()
        {
            currentIndex = 1;
            if (Items == null)
            {
                Items = new List<object>();
            }
            SetPageControl();
        }
        #region SetItems<T>
        /// <summary>
        /// The fresh list is assigned before it is filled, so the callback sees it empty and
        /// collapses the control. The explicit OnItemsChanged after filling is what sets the final
        /// state. A null argument leaves an empty list.
        /// </summary>
        public void SetItems<T>(List<T> lstObjs)
        {
            Items = new List<object>();
            if (lstObjs != null)
            {
                foreach (T obj in lstObjs)
                {
                    Items.Add(obj);
                }
            }
            OnItemsChanged();
        }

        #endregion

        /// <summary>
        /// Example with 3 items: at index 1 only Next is shown, at 2 both buttons are shown, and at
        /// 3 only Prev is shown. Tooltips are localized format strings filled with {0} =
        /// currentIndex and {1} = Items.Count.
        /// </summary>
        private void SetPageControl()
        {
            if (Items.Count == 0 || Items.Count == 1)
            {
                this.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.Visibility = Visibility.Visible;
                btnPrev.ToolTip = string.Format(IsFitLanguageService.GetString("LNG_PreviousDevice"), currentIndex, Items.Count);
                btnNext.ToolTip = string.Format(IsFitLanguageService.GetString("LNG_CustomKey132"), currentIndex, Items.Count);
                if (currentIndex == 1)
                {
                    btnPrev.Visibility = Visibility.Collapsed;
                }
                else
                {
                    btnPrev.Visibility = Visibility.Visible;
                }
                if (currentIndex == Items.Count)
                {
                    btnNext.Visibility = Visibility.Collapsed;
                }
                else
                {
                    btnNext.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Returns null for any position outside 1..Items.Count, for example 0 after stepping back
        /// past the first item.
        /// </summary>
        private object GetCurrentPageSource()
        {
            if(currentIndex>=1&&currentIndex<=Items.Count)
            {
                return Items[currentIndex - 1];
            }
            return null;
        }

        /// <summary>
        /// The guard checks only the upper bound. The index stays at or above 1 in practice because
        /// Prev is collapsed at index 1. If it reached 0, no item would be found and no event would
        /// be raised. The event fires after SetPageControl, so the buttons already reflect the new
        /// position.
        /// </summary>
        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            if (currentIndex <= Items.Count)
            {
                currentIndex--;
                SetPageControl();
                object source = GetCurrentPageSource();
                if (source != null)
                {
                    RaiseEvent(new RoutedEventArgs(PrevPageClickEvent, source));
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Mirrors btnPrev_Click: Next is collapsed at the last index, so the increment normally
        /// stays within Items.Count. An index past the end yields no event.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (currentIndex >= 1)
            {
                currentIndex++;
                SetPageControl();
                object source = GetCurrentPageSource();
                if (source != null)
                {
                    RaiseEvent(new RoutedEventArgs(NextPageClickEvent, source));
                }
                e.Handled = true;
            }
        }
        /// <summary>
        /// Compares references, so only assigning a different list object resets the pager.
        /// </summary>
        private static void ItemsChanged_Callback(DependencyObject dObj, DependencyPropertyChangedEventArgs e)
        {
            SinglePager singlePage = dObj as SinglePager;
            if (singlePage != null)
            {
                if (e.NewValue != e.OldValue)
                {
                    singlePage.OnItemsChanged();

                }
            }
        }

    }
}
