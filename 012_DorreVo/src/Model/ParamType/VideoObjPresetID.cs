/*
 * Preset parameter linked to two other parameters, an object picker and a video meter picker,
 * whose change events it listens to. SetObj and SetMeteId record the linked parameters and
 * subscribe to each new instance; passing the one already held returns early, so its handler is
 * not added twice. On any change, once both links are set, the object is looked up by its ToValue
 * string and the meter inside it by the meter's string, and that meter's presets are requested
 * from the camera control.
 */
using FenroRen.ObjM.Extend;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.VM;
using FenroRen.Template.Model;
using System.Collections.Generic;
using System.Linq;

namespace DorreVo.Model.ParamType
{
    /// <summary>
    /// Preset picklist tied to a chosen object and a video (stream) meter; a change to either reruns the
    /// preset lookup in OnObjChanged.
    /// </summary>
    public class VideoObjPresetID : ParamCombobox
    {
        private VideoObjId _Obj;
        private VideoMeteId _Mete;

        public void SetObj(VideoObjId videoId)
        {
            if (_Obj == videoId)
                return;
            _Obj = videoId;
            if (videoId != null)
                videoId.PropertyChanged += OnObjChanged;
        }

        public void SetMeteId(VideoMeteId mete)
        {
            if (_Mete == mete)
                return;
            _Mete = mete;
            if (mete != null)
                mete.PropertyChanged += OnObjChanged;
        }

        /// <summary>
        /// Offers the object's video (stream) meter templates, the same set VideoMeteId lists.
        /// </summary>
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
        /// Both SetObj and SetMeteId route change events here, so a change on either link runs the
        /// same lookup.
        /// </summary>
        private void OnObjChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_Obj != null)
            {
                if (_Mete != null)
                {
                    // Any step finding nothing ends the lookup quietly: an unknown object, no
                    // meter with that id, or a meter that is not MeteVM.
                    var vObj = ObjCfgManager.Instance.FindWorthObj(_Obj.ToValue());
                    if (vObj != null)
                    {
                        var vMete = vObj.FindMete(_Mete.ToValue()) as MeteVM;
                        if (vMete != null)
                        {
                            List<KeyValue> presetList;
                            OnvifCameraCtrl.GetPreset(vMete, out presetList);
                        }
                    }
                }
            }
        }
    }
}
