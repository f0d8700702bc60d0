/*
 * Shows one video play control full screen in a borderless window by taking it out of its grid and
 * putting it into this window's grid. The window remembers the slot the control came from. Escape,
 * a double click, or two left presses within 300 ms put the control back into that same slot of
 * the original grid and close the window with DialogResult true. The exit paths use the fields
 * that SetObj fills, so they can only move the control back after SetObj has accepted one.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using SolteVan.Ctrl;
using IsFitVideo.Ctrls;

namespace IsFitVideo.Windows
{
    /// <summary>
    /// MaxSreenWindow.xaml
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class MaxSreenWindow : Window
    {
        //整个窗体双击次数
        private int nMouseClick = 0;
        /// <summary>
        /// Set only when SetObj accepts a control; its fitGrid is the grid the control is returned
        /// to.
        /// </summary>
        private VideoUC videoUse;
        /// <summary>
        /// Slot the control held in fitGrid before it was removed, so AddAt can put it back in the
        /// same position.
        /// </summary>
        private int nPostion = 0;
        public MaxSreenWindow(FitGrid grid)
        {
            InitializeComponent();
            this.WindowState = WindowState.Maximized;
            //双屏时去掉多余的边界
            this.WindowStyle = WindowStyle.None;
            // The control shown is whatever the new VideoUC reports as CurrentSingleVideoCtrl;
            // when that is null, nothing is moved into this window.
            SetObj(new VideoUC(grid));
        }

        public void SetObj(VideoUC g)
        {

            if (g != null && g.CurrentSingleVideoCtrl != null)
            {
                videoUse = g;
                // The index must be read before RemoveElement, while the control is still in the
                // grid.
                nPostion = g.fitGrid.GetElementIndex(g.CurrentSingleVideoCtrl);
                g.fitGrid.RemoveElement(g.CurrentSingleVideoCtrl);
                
                // The control is removed from the grid before it is added here, because a WPF
                // element can have only one parent.
                mygrid.Children.Add(g.CurrentSingleVideoCtrl);
            }
            
        }
        /// <summary>
        /// 防止自定义分组模式下
        /// 第一次双击直接进来拖拽时触发了双击事件
        /// </summary>
        private void mygrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            nMouseClick += 1;
          
            // Each press starts its own 300 ms timer, which stops itself on its first tick and
            // zeroes the counter. If presses come at 0 ms and 200 ms, the count reaches 2 before
            // any timer ticks, so the window exits; a single press is forgotten once its timer
            // ticks.
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 0, 0, 300);
            timer.Tick += (s, e1) =>
            {
                timer.IsEnabled = false;
                nMouseClick = 0;
            };
            timer.IsEnabled = true;

            if (nMouseClick % 2 == 0)
            {
                WindowState = WindowState.Normal;
                // Returning the control changes Children, so the loop breaks right after the first
                // PlayCtrl is moved back.
                foreach (var item in mygrid.Children)
                {
                    if (item is PlayCtrl)
                    {
                       
                        mygrid.Children.Remove(item as PlayCtrl);
                        videoUse.fitGrid.AddAt(item as PlayCtrl,nPostion);
                        // Setting DialogResult on a window opened with ShowDialog closes it, and
                        // the caller receives true.
                        DialogResult = true;
                        break;
                    }
                }

            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                ExitWindow();
            }
        }
        /// <summary>
        /// 退出该界面
        /// </summary>
        private void ExitWindow()
        {
            WindowState = WindowState.Normal;
            // Does the same restore as the two-press path: the first PlayCtrl found goes back to
            // its saved slot and the dialog closes.
            foreach (var item in mygrid.Children)
            {
                if (item is PlayCtrl)
                {
                    mygrid.Children.Remove(item as PlayCtrl);
                    videoUse.fitGrid.AddAt(item as PlayCtrl, nPostion);
                    DialogResult = true;
                    break;
                }
            }
        }

        /// <summary>
        /// This is the third way out, along with the Escape key and two quick left presses.
        /// </summary>
        private void Window_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ExitWindow();
        }
    }
}
