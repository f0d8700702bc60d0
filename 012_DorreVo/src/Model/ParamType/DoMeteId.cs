using GARNOVIA.Common;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using FenroRen.Template.Model;
using TelsaFen.Common;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DorreVo.Model.ParamType
{
    public class DoMeteId : ParamCombobox
    {
        LightObjId _Obj;
        /// <summary>
        /// Subscribes to the chosen light object's changes so the control-point list follows its selection.
        /// </summary>
        public void SetObj(LightObjId objId)
        {
            if (_Obj != objId)
            {
                _Obj = objId;
                if (objId != null)
                {
                    objId.PropertyChanged += new PropertyChangedEventHandler(OnObjChanged);
                }
            }
        }
        public override IEnumerable<object> ItemsSource
        {
            get
            {
                if (_Obj == null || _Obj.value == null)
                {
                    return null;
                }
                var ov = _Obj.value as ObjMonitoredVM;
                if (ov != null)
                {
                    // Offers the control (CTRL) mete templates of the chosen ObjMonitoredVM. It returns
                    // null when nothing is chosen or the choice is not an ObjMonitoredVM.
                    return ov.MetesView.Where(x => x.Model.MeteTemplate.MeteType == FenroRen.Template.Model.METETYPE.CTRL).Select(x => x.Model.MeteTemplate);
                }
                return null;
            }
        }
        /// <summary>
        /// Any property change on the light object refreshes the list and selects its first entry,
        /// or null, replacing the previous choice.
        /// </summary>
        public void OnObjChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_Obj != null)
            {
                Notify("ItemsSource");
                if (this.ItemsSource != null)
                {
                    value = this.ItemsSource.FirstOrDefault();
                }
                else
                {
                    value = null;
                }
            }
        }
    }
}
