/*
 * Builds a checkbox tree of monitored objects for picking videos in a round tour. GetItemsSource
 * mirrors the object hierarchy from ObjCfgManager into VideoNodeVM nodes, recursing through
 * MakeVideoNodeVM, and returns the collection that SetItemsSource binds to VideoTree. Ticking a
 * box pushes its checked state down to every descendant, and the buttons close the dialog with
 * true or false.
 */
using GARNOVIA.Common;
using FenroRen.ObjM;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.VM;
using SolteVan.Ctrl;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace IsFitVideo.Windows
{
    /// <summary>
    /// VideoRoundTourSelectedWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VideoRoundTourSelectedWindow :IsFitWindow
    {
        private CollectionVMBase<VideoNodeVM> videoNodeObjs = new CollectionVMBase<VideoNodeVM>();
        private List<JsVideoRelation> listVideoRelation = new List<JsVideoRelation>();
        public VideoRoundTourSelectedWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 设置数据源
        /// </summary>
        public void SetItemsSource()
        {
            VideoTree.ItemsSource = videoNodeObjs;
        }

        /// <summary>
        /// 获得数据源
        /// </summary>
        public IEnumerable<VideoNodeVM> GetItemsSource()
        {
            List<ObjMonitoredVM> objViews = ObjCfgManager.Instance.ObjWorthViews.Where(x => x.HasStreamMete).ToList();
            listVideoRelation = listVideoRelation.OrderBy(a => a.preset).ToList();
            CollectionVMBase<ObjMonitoredVM> objVM = new CollectionVMBase<ObjMonitoredVM>();
            // Only top-level objects that have at least one child become tree roots, so a
            // parentless object with no children is left out.
            foreach (var item in ObjCfgManager.Instance.ObjWorthViews)
            {
                if (item.Model.Parent == null && item.Model.Children.Count > 0)
                {
                    objVM.Add(item);
                }
            }
            VideoNodeVM videoNodeVM;
            foreach (var objviewvm in objVM)
            {
                videoNodeVM = new VideoNodeVM(new VideoNode());
                MakeVideoNodeVM(objviewvm, videoNodeVM);
                // Each call adds a fresh set of roots to the same field collection, so calling it
                // a second time lists every root twice.
                videoNodeObjs.Add(videoNodeVM);
            }

            return videoNodeObjs;
        }

        /// <summary>
        /// 递归创建树节点
        /// </summary>
        private void MakeVideoNodeVM(ObjMonitoredVM objvm, VideoNodeVM video)
        {
            video.Model.Name = objvm.Model.Name; 
            video.Model.ObjId = objvm.Model.Id;
            // Leaf nodes keep only their name and id; DevicePic is assigned only to nodes that
            // have children.
            if (objvm.Children.Count == 0)
            {
                return;
            }
            VideoNodeVM videoVm;
            foreach (var item in objvm.Children)
            {
                videoVm = new VideoNodeVM(new VideoNode());
                video.Children.Add(videoVm);
                video.Model.DevicePic = "station";
                // The child gets only its id here, and the recursive call then sets its name and
                // overwrites the id from its own model.
                videoVm.Model.ObjId = item.Id;
                videoVm.Parent = video;
                MakeVideoNodeVM(item, videoVm);
            }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            VideoNodeVM videoNodeVM = (sender as CheckBox).DataContext as VideoNodeVM;
            // Passes the node's current IsChecked value, so its whole subtree ends up matching the
            // box that was clicked.
            SetChildren(videoNodeVM, videoNodeVM.Model.IsChecked);
        }

        private void SetChildren(VideoNodeVM videoNodeVM, bool state)
        {
            // Depth-first: each child is set before its own descendants, and a node with no
            // children returns without doing anything.
            foreach (VideoNodeVM item in videoNodeVM.Children)
            {
                item.TrySetPropertyByName("IsChecked", state);
                if (item.Children.Count > 0)
                {
                    SetChildren(item, state);
                }
            }
        }
    }
}
