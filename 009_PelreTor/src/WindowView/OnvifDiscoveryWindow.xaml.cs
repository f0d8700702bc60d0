/*
 * Hosts the ONVIF discovery control and closes the window when that control raises its cancel
 * event. The control's Disposed is called from winclose and again from OnClosed, so it runs on
 * every close path.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TelsaFen.Common;
using SolteVan.Ctrl;

namespace PelreTor.WindowView
{
        /// <summary>
        /// OnvifDiscoveryWindow.xaml 的交互逻辑
        /// </summary>
        public partial class OnvifDiscoveryWindow : IsFitWindow
    {

        public OnvifDiscoveryWindow()
        {
            InitializeComponent();
            ctrlOnvifDiscovery.btnCancelEvent += new EventHandler(winclose);
        }

 
        protected override void OnClosed(EventArgs e)
        {
            ctrlOnvifDiscovery.Disposed();
        }

        private void winclose(object sender, EventArgs e)
        {
            //设备搜索关闭回调        
            ctrlOnvifDiscovery.Disposed();
            this.Close();
        }

    }
}
