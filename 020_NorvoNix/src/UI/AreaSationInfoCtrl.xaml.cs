/*
 * Navigation control for area or station information that implements INavigationControl. Apart
 * from loading its XAML in the constructor, none of its methods does any work, including the
 * button, grid and selection handlers.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SolteVan.Windows;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.VM;
using GARNOVIA.Common;
using ICSharpCode.SharpDevelop.Gui;
using PelvaTro.Interface;
using TelsaFen.Common;
using FenroRen.Alarm.Manager;
using FenroRen.Alarm.JsObj;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Extend;
using FenroRen.ObjM.Model;

namespace NorvoNix.UI
{
    /// <summary>
    /// AreaSationInfoCtrl.xaml 的交互逻辑
    /// </summary>
        [System.ComponentModel.DesignTimeVisible(false)]
    public partial class AreaSationInfoCtrl : UserControl, INavigationControl
    {
        public AreaSationInfoCtrl()
        {
            InitializeComponent();
            
        }

        private void btnPlayVideoOrChart_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void dgMonitoredMetes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            
        }

        private void grdDeviceList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Clear and OnNavigateChanged are the INavigationControl members, so a navigation host can
        /// call them on this control; both return without acting.
        /// </summary>
        public void Clear()
        {
            
        }
        
        private void Init()
        {
        }

        public void OnNavigateChanged()
        {
            
        }

    }
}
