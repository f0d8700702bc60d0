/*
 * Forwards the toolbar's click handlers to three public events, passing the original sender and
 * event arguments through unchanged so the hosting code can act on them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TelsaFen;

namespace IsFitVideo.Ctrls
{
    /// <summary>
    /// 视频工具条
    /// </summary>
    public partial class ToolBarCtrl : UserControl
    {
        /// <summary>
        /// Subscribers get the original sender, so they can tell from it which element was clicked.
        /// </summary>
        public event EventHandler<RoutedEventArgs> ButtonEvent;
        public event EventHandler<RoutedEventArgs> FullScreen;
        public event EventHandler<RoutedEventArgs> CloseAllPlayer;

        public ToolBarCtrl()
        {
            InitializeComponent();
        }

        private void WrapPanel_Click(object sender, RoutedEventArgs e) 
        {
            // With no subscribers the event is null, and invoking it would throw
            // NullReferenceException, so the click is silently dropped.
            if (ButtonEvent != null)
            {
                ButtonEvent(sender, e);
            }
        }

        private void btnFullScreen_Click(object sender, RoutedEventArgs e)
        {
            if (FullScreen != null)
            {
                FullScreen(sender, e);
            }
        }

        private void btnCloseAll_Click(object sender, RoutedEventArgs e)
        {
            if (CloseAllPlayer != null)
            {
                CloseAllPlayer(sender, e);
            }
        }		
    }
}
