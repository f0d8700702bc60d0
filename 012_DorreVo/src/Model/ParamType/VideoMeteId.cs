using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.VM;
using FenroRen.Template.Model;
using System.Collections.Generic;
using System.Linq;

namespace DorreVo.Model.ParamType
{
    /// <summary>
    /// Picklist of the video (stream) meter templates on the object chosen in a linked VideoObjId; it lists
    /// nothing until SetObj is given one.
    /// </summary>
    public class VideoMeteId : ParamCombobox
    {
        private VideoObjId _Obj;

        public void SetObj(VideoObjId videoId)
        {
            // Returning on the same instance keeps OnObjChanged from being attached twice.
            if (_Obj == videoId)
                return;
            _Obj = videoId;
            if (videoId != null)
                videoId.PropertyChanged += OnObjChanged;
        }

        public override IEnumerable<object> ItemsSource
        {
            get
            {
                if (_Obj == null)
                    return null;
                if (_Obj.value != null)
                {
                    var obj = _Obj.value as ObjMonitoredVM;
                    if (obj != null)
                        return obj.MetesView.Where(x => ((Mete)x.Model.MeteTemplate).TransType == TRANSTYPE.STREAM).Select(x => x.Model.MeteTemplate);
                }
                return null;
            }
        }

        /// <summary>
        /// Any property change on the linked object resets the selection to the first video (stream) meter, or
        /// to null when there is none.
        /// </summary>
        public void OnObjChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_Obj != null)
            {
                this.Notify("ItemsSource");
                if (this.ItemsSource != null)
                    this.value = this.ItemsSource.FirstOrDefault();
                else
                    this.value = null;
            }
        }
    }
}
