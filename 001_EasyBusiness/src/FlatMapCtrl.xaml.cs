using EasyControlLibrary;
using System;
using System.Windows;
using System.Windows.Controls;
namespace EasyBusiness
{	
	/// <summary>
	/// Interaction logic for FlatMapCtrl.xaml
	/// </summary>
	public partial class FlatMapCtrl : ContainerContentControl
	{
        /// <summary>
        /// 鼠标位置P
        /// </summary>
        public Object mouseCtrl { get; set; }

        /// <summary>
        /// 鼠标右键ContextMenu
        /// </summary>
        private String path = "/SharpDevelop/Workbench/EasyPEMap/ItemContextMenu";  
        public FlatMapCtrl()
		{
			this.InitializeComponent();
		}       
	}
}
