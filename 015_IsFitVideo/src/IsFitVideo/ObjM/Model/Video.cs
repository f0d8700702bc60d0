/*
 * Plain video tree node with a name, an id, a device picture and child nodes, plus a view-model
 * wrapper for it.
 */
using FenroRen.ObjM.VM; using GARNOVIA.Common;
using System.Collections.Generic;

namespace IsFitVideo.ObjM.Model
{
    public class Video
    {
        public string Name { get; set; }

        public string Id { get; set; }

        public string DevicePic { get; set; }

        public List<Video> Children { get; set; }

        public ObjMonitoredVM objVM;
    }

    public class VideoVM : VMObjBase<Video>
    {
        public VideoVM(Video obj)
            : base(obj)
        {
            // Starts empty and is not filled from the model's Children here.
            this.Children = new CollectionVMBase<VideoVM>();
        }

        public CollectionVMBase<VideoVM> Children { get; set; }
    }
}
