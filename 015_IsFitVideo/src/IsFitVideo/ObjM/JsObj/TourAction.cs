/*
 * One step of a video round tour: which object and mete to show, how long to keep it, an optional
 * preset, and a runtime RunState flag. Only KeepTime, PreSet, PreSetName and RunState raise change
 * notifications; the id and name properties change silently.
 */
using GARNOVIA.Common;
using Newtonsoft.Json;

namespace IsFitVideo.ObjM.JsObj
{
    public class TourAction : CanNotifyPropertyChanged
    {
        public int SerNm { get; set; }

        private string objId;

        /// <summary>
        /// The setter stores a changed value but raises no notification, so bound views do not
        /// refresh when it is set from code. ObjName, MeteId and MeteName behave the same way.
        /// </summary>
        public string ObjId
        {
            get { return objId; }
            set
            {
                if (objId != value)
                {
                    objId = value;
                }
            }
        }

        private string objName;

        public string ObjName
        {
            get { return objName; }
            set
            {
                if (objName != value)
                {
                    objName = value;                    
                }
            }
        }

        private string meteId;

        public string MeteId
        {
            get { return meteId; }
            set
            {
                if (meteId != value)
                {
                    meteId = value;
                }
            }
        }

        private string meteName;

        public string MeteName
        {
            get { return meteName; }
            set
            {
                if (meteName != value)
                {
                    meteName = value;
                }
            }
        }

        private int keepTime;
        public int KeepTime
        {
            get { return keepTime; }
            set
            {
                if (keepTime != value)
                {
                    keepTime = value;

                    Notify("KeepTime");
                }
            }
        }

        private string preSet;

        public string PreSet
        {
            get { return preSet; }
            set
            {
                if (preSet != value)
                {
                    preSet = value;
                    Notify("PreSet");
                }
            }
        }

        private string preSetName;

        public string PreSetName
        {
            get { return preSetName; }
            set
            {
                if (preSetName != value)
                {
                    preSetName = value;
                    Notify("PreSetName");
                }
            }
        }

        private bool runState;
        /// <summary>
        /// Runtime-only state: JsonIgnore keeps it out of the JSON, so a saved tour never records
        /// which step was running.
        /// </summary>
        [JsonIgnore]
        public bool RunState
        {
            get { return runState; }
            set
            {
                if (runState != value)
                {
                    runState = value;
                    this.Notify("RunState");
                }
            }
        }
    }
}
