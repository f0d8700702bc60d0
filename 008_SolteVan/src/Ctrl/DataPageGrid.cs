/*
 * Adds paging to DataGridEx through an owned DataPager. The pager is given this grid through
 * SetDataGrid and is inserted into row 1 of the template's "GRD_Park" grid. Callers supply
 * OnPageCondition and OnPageLoadData, and the pager calls back through OnPageQueryCondition and
 * OnLoadPageData, which forward to them with fallbacks. The pager's BindDataCompleted is re-raised
 * from this control, LoadData resets the pager before loading, and changes to the PageSize
 * property are pushed to the pager.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;

namespace SolteVan.Ctrl
{
    public class DataPageGrid : DataGridEx
    {
        /// <summary>
        /// Defaults to SizeOf30. WPF does not run the change callback for a default value, so the
        /// pager receives a size only once PageSize is actually set.
        /// </summary>
        public static readonly DependencyProperty PageSizeProperty = DependencyProperty.Register("PageSize", typeof(PageSize), typeof(DataPageGrid), 
                                        new PropertyMetadata(PageSize.SizeOf30, OnPageSizeChangedCallback));
        public PageSize PageSize
        {
            get
            {
                return (PageSize)GetValue(PageSizeProperty);
            }
            set
            {
                SetValue(PageSizeProperty, value);
            }            
        }
        /// <summary>
        /// Created with the field, so handlers and callbacks can be wired in the constructor before
        /// any template exists.
        /// </summary>
        DataPager dataPager = new DataPager();

        /// <summary>
        /// 分页查询条件
        /// </summary>
        public Func<DataPageInfo, bool> OnPageCondition;
        /// <summary>
        /// 分页数据加载
        /// </summary>
        public Func<DataPageInfo, System.Collections.IEnumerable> OnPageLoadData;

        public DataPageInfo PageInfo
        {
            get { return dataPager.PageInfo; }
        }



        public DataPageGrid()
        {
            // A Binding with no Path binds ItemsSource to the DataContext itself.
            Binding binding = new Binding();
            this.SetBinding(DataPageGrid.ItemsSourceProperty, binding);
            InitDataPager();
            dataPager.BindDataCompleted += (sender, e) =>
                {
                     if (BindDataCompleted != null)
                    {
                        BindDataCompleted(sender, e);
                    }
                };
        }

        /// <summary>
        /// 控制DataPager控件中 节点信息（通过 RowCnt 属性表）是否显示
        /// </summary>
        /// <param name="vis"></param>
        public void SetdataPager_RowCntDescrVis(bool vis = true)
        {
            this.dataPager.SetStpnl_RowCntDescrVis(vis);
        }


        static DataPageGrid()
        {
            // Uses this type as the style key, unlike DataGridEx. The pager is placed only when
            // the applied template contains a Grid named "GRD_Park".
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DataPageGrid), new FrameworkPropertyMetadata(typeof(DataPageGrid)));
        }


        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Grid grd = TelsaFen.Common.VisualDependency.FindControlByName<Grid>(this, "GRD_Park");
            if (grd != null)
            {
                // The Parent check stops a re-applied template from adding the same pager a second
                // time.
                if (dataPager.Parent == null)
                {
                    dataPager.Margin = new Thickness(0);
                    Grid.SetRow(dataPager, 1);
                    grd.Children.Add(dataPager);
                }
            }
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        public event EventHandler BindDataCompleted;

        public void OnPageSizeChanged()
        {
            this.dataPager.PageSize = this.PageSize;
        }

        /// <summary>
        /// 重新加载数据
        /// </summary>
        public void LoadData()
        {
            // Reset runs before the load, so a reload starts from the pager's initial state.
            dataPager.Reset();
            dataPager.LoadData();
        }

        private void InitDataPager()
        {
            dataPager.SetDataGrid(this);
            dataPager.OnLoadData = OnLoadPageData;
            dataPager.OnQueryCondition=OnPageQueryCondition;
        }

        /// <summary>
        /// 页查询协议
        /// </summary>
        /// <param name="pageInfo">当前分页信息</param>
        private bool OnPageQueryCondition(DataPageInfo pageInfo)
        {
            if (OnPageCondition != null)
            {
                return OnPageCondition(pageInfo);
            }
            // Without a caller condition every query is allowed.
            return true;
        }
        /// <summary>
        /// 页数据查询协议
        /// </summary>
        /// <param name="pageInfo">当前分页信息</param>
        private System.Collections.IEnumerable OnLoadPageData(DataPageInfo pageInfo)
        {
            if (OnPageLoadData != null)
            {
                return OnPageLoadData(pageInfo);
            }
            // Without a caller loader the pager receives null.
            return null;
        }


        private static void OnPageSizeChangedCallback(DependencyObject dObj, DependencyPropertyChangedEventArgs e)
        {
            DataPageGrid dpg = dObj as DataPageGrid;
            // The null check guards the case of NewValue being null before the new size is
            // forwarded to the pager.
            if (dpg != null && e.NewValue != null)
            {
                dpg.OnPageSizeChanged();
            }
        }

    }
}
