/*
 * Tree data for choosing what to tour: VideoNode holds one node's fields and its check state, and
 * VideoNodeVM wraps it with Parent and Children links for a hierarchical view.
 */
using GARNOVIA.Common;

namespace IsFitVideo
{
    /// <summary>
    /// 轮巡选择树的节点：监控对象（及其预置位、仪表），勾选后加入轮巡
    /// </summary>
    public class VideoNode : CanNotifyPropertyChanged
    {
        private bool isChecked;

        public string Name { get; set; }

        public string ObjId { get; set; }

        public string DevicePic { get; set; }

        public string MeteId { get; set; }

        public string MeteName { get; set; }

        public string PreSet { get; set; }

        public string PreSetName { get; set; }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                // Notifies only on a real change, so setting the same value twice raises nothing.
                if (isChecked != value)
                {
                    isChecked = value;
                    Notify("IsChecked");
                }
            }
        }
    }

    public class VideoNodeVM : VMObjBase<VideoNode>
    {
        public VideoNodeVM(VideoNode obj)
            : base(obj)
        {
            this.Children = new CollectionVMBase<VideoNodeVM>();
        }

        /// <summary>
        /// Not set by the constructor; code building the tree must assign it.
        /// </summary>
        public VideoNodeVM Parent { get; set; }

        public CollectionVMBase<VideoNodeVM> Children { get; set; }
    }
}
