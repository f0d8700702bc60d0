/*
 * Pages data into a grid control. The host supplies OnLoadData (and optionally OnQueryCondition)
 * and registers the grid with SetDataGrid. The navigation buttons, the page text box and the rows
 * combo box update PageInfo and then call LoadData. LoadData fetches on a worker task, then
 * returns to the dispatcher to hide the waiting box, bind the result, recompute the page range and
 * button states in SetControl, and raise BindDataCompleted. PageInfo is also this control's
 * DataContext, so the XAML bindings and both callbacks share one object.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Threading.Tasks;
using SolteVan.Windows;
using TelsaFen.Common;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// DataPager.xaml 的交互逻辑
    /// </summary>
    public partial class DataPager : UserControl
    {
        /// <summary>
        /// Receives each loaded page as its DataContext. It must be set through SetDataGrid before
        /// a load succeeds, because the success path dereferences it. It must also be set before
        /// Loaded if the waiting box is to be attached.
        /// </summary>
        private Control dataGrid;

        /// <summary>
        /// Invoked on a worker task with PageInfo. Any exception it throws is caught and later
        /// shown as an error on the UI thread.
        /// </summary>
        public Func<DataPageInfo, System.Collections.IEnumerable> OnLoadData;
        /// <summary>
        /// Invoked on the calling thread, after PageInfo.QueryCondition is cleared. Returning false
        /// cancels the load before any waiting box or task.
        /// </summary>
        public Func<DataPageInfo, bool> OnQueryCondition;

        /// <summary>
        /// A single overlay inserted into the grid's visual tree. Its Tag is set once the overlay
        /// has been inserted.
        /// </summary>
        private WaitingBox waitingBox = null;
        /// <summary>
        /// Border found inside the grid. It is disabled while loading and re-enabled by
        /// HideWaiting.
        /// </summary>
        private Border gridContentBorder = null;
        public event EventHandler BindDataCompleted;
        // Using a DependencyProperty as the backing store for PageSize.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty PageSizeProperty =
            DependencyProperty.Register("PageSize", typeof(PageSize), typeof(DataPager), new PropertyMetadata(PageSize.SizeOf30, OnPageSizeChangedCallback));

        public DataPageInfo PageInfo { get; set; }
        /// <summary>
        /// 每页大小
        /// </summary>
        public PageSize PageSize
        {
            get { return (PageSize)GetValue(PageSizeProperty); }
            set { SetValue(PageSizeProperty, value); }
        }

        public DataPager()
        {
            InitializeComponent();

            // PageInfo must exist before InitControl, because the combo box selection made there
            // can reach cmbPageRows_SelectionChanged, which reads PageInfo and calls LoadData.
            waitingBox = new WaitingBox();
            PageInfo = new DataPageInfo();
            DataContext = PageInfo;

            InitControl();
            // Deferred to Loaded so that a grid passed to SetDataGrid after construction is
            // already known.
            Loaded += DataPager_Loaded;
        }

        private void DataPager_Loaded(object sender, RoutedEventArgs e)
        {
            AddWaitBoxToDataControl();
        }

        private void cmbPageRows_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem item = cmbPageRows.SelectedItem as ComboBoxItem;
            if (item != null)
            {
                // The item text is the row count, so "50" becomes 50. Convert.ToInt32 throws
                // FormatException for non-numeric content.
                var pageNum = Convert.ToInt32(item.Content.ToString());
                this.PageInfo.ResetPageNum(pageNum);
                LoadData();
            }
        }

        private void btnFirstPage_Click(object sender, RoutedEventArgs e)
        {
            PageInfo.CurrentPage = 1;
            LoadData();
        }

        private void btnPrevPage_Click(object sender, RoutedEventArgs e)
        {
            // Together with the check in btnNextPage_Click, this keeps CurrentPage within
            // 1..TotalPage. At either end, no reload happens.
            if (PageInfo.CurrentPage > 1)
            {
                PageInfo.CurrentPage--;
                LoadData();
            }
        }
        private void btnNextPage_Click(object sender, RoutedEventArgs e)
        {
            if (PageInfo.CurrentPage < PageInfo.TotalPage)
            {
                PageInfo.CurrentPage++;
                LoadData();
            }
        }
        private void btnEndPage_Click(object sender, RoutedEventArgs e)
        {
            PageInfo.CurrentPage = PageInfo.TotalPage;
            LoadData();

        }
        private void btnRefreshPage_Click(object sender, RoutedEventArgs e)
        {
            // Re-reads and clamps the typed page, so a refresh loads whatever page the box shows.
            SetCurrentPage();
            LoadData();
        }
        private void txtCurrentPage_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only digits, Tab, Backspace and the arrow keys pass through. Every other key is
            // marked handled and never reaches the text box.
            if ((e.Key >= Key.D0 && e.Key <= Key.D9)
                || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
                || e.Key == Key.Tab || e.Key == Key.Back || e.Key == Key.Left
                || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down)
            { }
            else
            {
                e.Handled = true;
            }
        }
        private void txtCurrentPage_KeyDown(object sender, KeyEventArgs e)
        {
            // Clamps and stores the typed page without reloading. Loading waits for a button.
            SetCurrentPage();
        }

        public void OnPageSizeChanged()
        {
            // The enum's numeric value is compared with the combo box item texts.
            SetSelectPageNum((int)this.PageSize);
        }

        public void Reset()
        {
            this.PageInfo.ResetPageNum(this.PageInfo.PageSize);
        }

        public void SetDataGrid(Control dataGrid)
        {
            this.dataGrid = dataGrid;
        }

        public void SetStpnl_RowCntDescrVis(bool vis = true)
        {
            if (vis)
                this.Stpnl_RowCntDescr.Visibility = Visibility.Visible;
            else this.Stpnl_RowCntDescr.Visibility = Visibility.Collapsed;
        }

        public void LoadData()
        {
            if (this.OnQueryCondition != null)
            {
                // Cleared so the callback builds the condition afresh for this load.
                this.PageInfo.QueryCondition = null;
                var ret = this.OnQueryCondition(this.PageInfo);
                if (!ret) { return; }
            }

            if (OnLoadData != null)
            {
                // Shown before the task starts, so the grid's border stays disabled for the whole
                // fetch.
                ShowWaiting();

                var task = new Task(() =>
                {
                    System.Collections.IEnumerable data = null;
                    string errMsg = string.Empty;
                    try
                    {
                        // Runs off the UI thread, so OnLoadData must not touch UI elements
                        // directly.
                        data = OnLoadData(this.PageInfo);
                    }
                    catch (Exception e)
                    {
                        errMsg = IsFitLanguageService.GetString("LNG_CustomKey144") + e.Message;
                    }
                    // Invoke blocks the worker until the waiting box is hidden. Binding is then
                    // queued with BeginInvoke and runs later on the UI thread.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.HideWaiting();
                    }));
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // If the flag is set when this runs, it is reset and the fetched data is
                        // discarded, leaving the grid on its previous data.
                        if (PageInfo.IsConditionCheckError)
                        {
                            PageInfo.IsConditionCheckError = false;
                            // lct条件选择错误时，停止继续操作
                            return;
                        }
                        if (string.IsNullOrEmpty(errMsg))
                        {
						    // The grid is bound first, then paging state is recomputed. After
						    // that, a Selector's first row is selected and BindDataCompleted is
						    // raised with the grid as sender.
						    this.dataGrid.DataContext = data;
						    SetControl(data);
						    if (this.dataGrid is Selector) ((Selector)this.dataGrid).SelectedIndex = 0;
						    if (this.BindDataCompleted != null)
						        BindDataCompleted(this.dataGrid, new EventArgs());

                        }
                        else
                        {
                            MsgBox.Error(errMsg);
                        }

                    }));
                });
                // Task.Start uses the default scheduler, so the fetch runs on a thread-pool
                // thread.
                task.Start();
            }
        }

        void SetCurrentPage()
        {
            int pageNum = 0;
            // A failed parse leaves 0, which the lower clamp raises to 1. The upper clamp runs
            // first, so even with TotalPage 0 the result is 1. Example: with TotalPage 4, "9"
            // becomes 4 and "" becomes 1.
            int.TryParse(txtCurrentPage.Text, out pageNum);
            if (pageNum > PageInfo.TotalPage)
                pageNum = PageInfo.TotalPage;
            if (pageNum < 1)
                pageNum = 1;
            txtCurrentPage.Text = pageNum.ToString();
            PageInfo.CurrentPage = pageNum;
        }

        void SetControl(System.Collections.IEnumerable data)
        {
            // Only non-null items count toward the shown range. An empty page gives EndNum =
            // StartNum - 1.
            var dataCount = GetDataCount(data);
            // Example: CurrentPage 3, PageSize 30 and 12 items give StartNum 61 and EndNum 72.
            // TotalNum, as set during the load, is divided by PageSize and rounded up, so 72 / 30
            // = 2.4 gives 3 pages.
            PageInfo.StartNum = (PageInfo.CurrentPage - 1) * PageInfo.PageSize + 1;
            PageInfo.EndNum = PageInfo.StartNum + dataCount - 1;
            PageInfo.TotalPage = Convert.ToInt32(Math.Ceiling((double)PageInfo.TotalNum / (double)PageInfo.PageSize));
            
            txtCurrentPage.IsEnabled = true;
            btnRefreshPage.IsEnabled = true;
            if (PageInfo.CurrentPage == 1)
            {
                btnFirstPage.IsEnabled = false;
                btnPrevPage.IsEnabled = false;
            }
            else
            {
                btnFirstPage.IsEnabled = true;
                btnPrevPage.IsEnabled = true;
            }

            // Using >= also disables both forward buttons when TotalPage is 0, that is, when there
            // are no rows.
            if (PageInfo.CurrentPage >= PageInfo.TotalPage)
            {
                btnEndPage.IsEnabled = false;
                btnNextPage.IsEnabled = false;
            }
            else
            {
                btnEndPage.IsEnabled = true;
                btnNextPage.IsEnabled = true;
            }
        }

        int GetDataCount(System.Collections.IEnumerable data)
        {
            int count = 0;
            if (data != null)
            {
                // Walks the enumerator by hand because a plain IEnumerable has no Count.
                for (var index = data.GetEnumerator(); index.MoveNext(); )
                {
                    if (index.Current != null)
                        count++;
                }
            }
            return count;
        }

        void InitControl()
        {
            // All navigation controls start disabled. SetControl enables them after the first
            // successful load.
            txtCurrentPage.IsEnabled = false;
            btnEndPage.IsEnabled = false;
            btnFirstPage.IsEnabled = false;
            btnNextPage.IsEnabled = false;
            btnPrevPage.IsEnabled = false;
            btnRefreshPage.IsEnabled = false;
            SetSelectPageNum(30);
        }
        void SetSelectPageNum(Int32 pageNum)
        {
            bool existSelect = false;
            foreach (var b in cmbPageRows.Items)
            {
                var combItem = b as ComboBoxItem;
                if (combItem != null && combItem.Content.ToString() == pageNum.ToString())
                {
                    combItem.IsSelected = true;
                    existSelect = true;
                    break;
                }
            }
            if (!existSelect)
            {
                // When no item text matches, index 1 is selected instead, and the selection
                // handler then uses that item's row count.
                cmbPageRows.SelectedIndex = 1;
            }
        }

        void ShowWaiting()
        {
            Action action = new Action(() =>
            {
                if (gridContentBorder != null)
                    this.gridContentBorder.IsEnabled = false;
                waitingBox.ShowWaiting();
                this.InvalidateVisual();
            });
            // Runs inline on the UI thread and otherwise marshals synchronously. The check uses
            // the application dispatcher, while the invoke uses this control's dispatcher.
            if (Application.Current.Dispatcher.CheckAccess())
                action();
            else
                this.Dispatcher.Invoke(new Action(() => { action(); }));
        }

        void AddWaitBoxToDataControl()
        {
            
            // The Tag check stops a second Loaded event from inserting the box twice. Only a
            // DataGrid whose tree contains a Grid named GRD_Park receives the box.
            if (this.dataGrid != null && waitingBox.Tag == null && this.dataGrid is DataGrid)
            {
                var gridParent = VisualDependency.FindControlByName<Grid>(dataGrid, "GRD_Park");
                this.gridContentBorder = VisualDependency.FindControlByName<Border>(dataGrid, "border");
                if (gridParent != null)
                {
                    waitingBox.Tag = "true";
                    gridParent.Children.Add(waitingBox);
                }
            }
        }

        void HideWaiting()
        {
            // Must run on the UI thread. LoadData reaches it through Dispatcher.Invoke.
            if (this.gridContentBorder != null)
                this.gridContentBorder.IsEnabled = true;
            waitingBox.HideWaiting();
        }

        static void OnPageSizeChangedCallback(DependencyObject dObj, DependencyPropertyChangedEventArgs e)
        {
            DataPager page = dObj as DataPager;
            // Runs whenever PageSize changes and selects the matching combo box item, which can in
            // turn start a reload.
            if (page != null && e.NewValue != null)
            {
                page.OnPageSizeChanged();
            }
        }
    }
}
