/*
 * Holds one task's record for an object as plain settable properties. It adds two members for
 * display: stateStr, a localized label read from state, and isChecked, a flag that raises a change
 * notification when set. The labels come from the shared language service by resource key.
 */
using GARNOVIA.Common;

namespace FenroRen.ObjM.JsObj
{
    public class TaskObjInfoModel : CanNotifyPropertyChanged
    {
        public string actUID { get; set; }
        public string description { get; set; }
        public int errno { get; set; }
        public string lastrunTimeStr { get; set; }
        public int objId { get; set; }
        public string objName { get; set; }
        public string areaInfo { get; set; }
        public int state { get; set; }
        public string stateStr
        {
            get
            {
                string stateName = "";
                // Each read looks the label up again: 0 gives LNG_Unexecuted, 1 succeed, 2
                // failure, 3 executing, and any other value, such as -1 or 4, falls back to the
                // unexecuted text.
                switch (state)
                {
                    case 0: stateName = TelsaFen.Common.IsFitLanguageService.GetString("LNG_Unexecuted");
                        break;
                    case 1: stateName = TelsaFen.Common.IsFitLanguageService.GetString("LNG_ExecutionSucceed");
                        break;
                    case 2: stateName = TelsaFen.Common.IsFitLanguageService.GetString("LNG_ExecutionFailure");
                        break;
                    case 3: stateName = TelsaFen.Common.IsFitLanguageService.GetString("LNG_Executing");
                        break;
                    default: stateName = TelsaFen.Common.IsFitLanguageService.GetString("LNG_Unexecuted");
                        break;
                }
                return stateName;
            }
        }
        public string successTimeStr { get; set; }
        public string taskId { get; set; }
        public string taskName { get; set; }

        private bool _isChecked = false;
        public bool isChecked
        {
            get
            {
                return this._isChecked;
            }
            set
            {
                this._isChecked = value;
                // The notification fires on every assignment, even when the value is unchanged,
                // and the string must match the property name.
                this.Notify("isChecked");
            }
        }
    }
}
