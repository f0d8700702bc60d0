/*
 * Builds a display-ready, localized view of one server task from a ServerTaskModel, its run
 * statistics and a list of upgrade packages. All the work happens in the constructor. It copies
 * the model's fields, turns the task type and each name/value setting into readable text, looks up
 * the area name in ObjCfgManager.Instance.ObjWorthViews and the package in the supplied list, and
 * copies counters from the matching ServerTaskRunInfo. Computed properties then turn the numeric
 * state, the counters and the success ratio into localized text or percentages each time they are
 * read.
 */
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PelreTor.Ctrl
{
    public class TasksShowClass
    {
        /// <summary>
        /// The model must not be null. The run-info list may be null, which leaves every counter at
        /// zero. The package list is iterated without a check whenever a "packageid" setting is
        /// present.
        /// </summary>
        public TasksShowClass(ServerTaskModel _serverTaskModel, List<ServerTaskRunInfo> _serverTasksRuninfo, List<JsUpgradePackage> _JsUpgradePackageList)
        {
            this.taskID = _serverTaskModel.taskID;
            this.taskName = _serverTaskModel.taskName;
            this.createTimeStr = _serverTaskModel.createTimeStr;
            this.createUser = _serverTaskModel.createUser;
            this.taskType = _serverTaskModel.taskType;
            // Only "objBatchUpgrade" is replaced by a localized label; any other type keeps its
            // raw string.
            switch (taskType)
            {
                case "objBatchUpgrade":
                    taskType = TelsaFen.Common.IsFitLanguageService.GetString("LNG_UpgradeTask");
                       break;
               }
            this.taskInfoJson = _serverTaskModel.taskInfoJson;
            if (taskInfoJson != null)
            {
                // Settings are handled by name, and unknown names are ignored. A repeated name
                // overwrites fields such as area, except interval and concurrent, which keep
                // appending to taskRunTime.
                foreach (TaskInfoJsonModel taskInfojsonModel in taskInfoJson)
                {
                    switch (taskInfojsonModel.name)
                    {
                        case "areaid":
                            // "-1" stands for all areas. Any other id that matches no view leaves
                            // area null.
                            if (taskInfojsonModel.value != "-1")
                            {
                                var tempModeArea = ObjCfgManager.Instance.ObjWorthViews.Where(o => o.Id == taskInfojsonModel.value);
                                if (tempModeArea.Count() > 0)
                                {
                                    var tempObjMonitor = tempModeArea.First();
                                    if (tempObjMonitor != null)
                                    {
                                        this.area = tempObjMonitor.Name;
                                    }
                                }
                            }
                            else
                            {
                                this.area = TelsaFen.Common.IsFitLanguageService.GetString("LNG_All");
                            }
                            break;
                        case "interval":
                            // taskRunTime starts null and += treats that as empty, so its text
                            // follows list order. For example, interval "30" followed by
                            // concurrent "5" gives the LNG_All text, "30", the LNG_Seconds text,
                            // then "5".
                            this.taskRunTime += TelsaFen.Common.IsFitLanguageService.GetString("LNG_All") + taskInfojsonModel.value + TelsaFen.Common.IsFitLanguageService.GetString("LNG_Seconds");
                            break;
                        case "concurrent":
                            this.taskRunTime += taskInfojsonModel.value;
                            break;
                        case "packageid":
                            // The loop does not stop at a match, so if two packages share an id
                            // the later one wins. With no match, taskPackage and suitVersion stay
                            // null.
                            foreach (JsUpgradePackage jsPAckage in _JsUpgradePackageList)
                            {
                                if (jsPAckage.id == taskInfojsonModel.value )
                                {
                                    this.taskPackage = jsPAckage.name;
                                    // A null or empty package version is shown as the LNG_All1
                                    // text.
                                    this.suitVersion= ((jsPAckage.suitVersion != null && jsPAckage.suitVersion.ToString() != "")) ? jsPAckage.suitVersion : TelsaFen.Common.IsFitLanguageService.GetString("LNG_All1");
                                }
                            }
                            break;
                        case "versionCheckType":
                            // Values other than "1" to "4" leave taskVersionCheckType null.
                            switch (taskInfojsonModel.value)
                            {
                                case "1":
                                    this.taskVersionCheckType = TelsaFen.Common.IsFitLanguageService.GetString("LNG_UpgradeLowVersionDevice");
                                    break;
                                case "2":
                                    this.taskVersionCheckType = TelsaFen.Common.IsFitLanguageService.GetString("LNG_UpgradeDiffVersionDevice");
                                    break;
                                case "3":
                                    this.taskVersionCheckType = TelsaFen.Common.IsFitLanguageService.GetString("LNG_UpgradeAllDevice");
                                    break;
                                case "4":
                                    this.taskVersionCheckType = TelsaFen.Common.IsFitLanguageService.GetString("LNG_UpgradeSpecifyVersionDevice");
                                    break;
                            }
                            break;
                        case "timeout":
                            this.timeout = taskInfojsonModel.value + TelsaFen.Common.IsFitLanguageService.GetString("LNG_Seconds");
                            break;
                    }
                }
            }
            this.state = _serverTaskModel.state;
            this.startTimestr = _serverTaskModel.startTimestr;
            this.finishTimeStr = _serverTaskModel.finishTimeStr;
            this.planTimeStr = _serverTaskModel.planTimeStr;
            this.description = _serverTaskModel.description;
            if (_serverTasksRuninfo != null)
            {
                ServerTaskRunInfo tempSTR = null;
                // Run info is matched by taskID, and only the first matching entry is used.
                var SelectRunInfo = _serverTasksRuninfo.Where(o => o.taskID == this.taskID);
                if (SelectRunInfo != null && SelectRunInfo.Count() > 0)
                {
                    tempSTR = SelectRunInfo.First();
                }
                if (tempSTR != null)
                {
                    this.fail = tempSTR.fail;
                    this.notrun = tempSTR.notrun;
                    this.running = tempSTR.running;
                    this.percent = tempSTR.percent;
                    // This runs after percent is copied, so a finished task always shows 100
                    // whatever percent was reported.
                    if (state == (int)task_state.TASK_FINISH)
                    {
                        this.percent = 100f;
                    }
                    this.success = tempSTR.success;
                    this.total = tempSTR.total;
                }
            }
        }

        

        /// <summary>
        /// Also used as the key when matching run info in the constructor.
        /// </summary>
        public string taskID { get; set; }
        public string taskName { get; set; }
        public string createTimeStr { get; set; }
        public string createUser { get; set; }
        public string taskType { get; set; }
        /// <summary>
        /// Holds the same list object as the model; the constructor reads it but does not copy it.
        /// </summary>
        public List<TaskInfoJsonModel> taskInfoJson { get; set; }

        public int state { get; set; }
        /// <summary>
        /// Maps states 0 to 5 to localized labels and returns an empty string for any other value.
        /// It is recomputed on every read.
        /// </summary>
        public string stateStr
        {
            get
            {
                string taskStateStr = "";
                switch (state)
                {
                    case 0:
                        taskStateStr = TelsaFen.Common.IsFitLanguageService.GetString("LNG_New");
                           break;
                    case 1:
                        taskStateStr = TelsaFen.Common.IsFitLanguageService.GetString("LNG_StartAgain");
                           break;
                    case 2:
                        taskStateStr = TelsaFen.Common.IsFitLanguageService.GetString("LNG_Running");
                        break;
                    case 3:
                        taskStateStr = TelsaFen.Common.IsFitLanguageService.GetString("LNG_Stoping");
                        break;
                    case 4:
                        taskStateStr = TelsaFen.Common.IsFitLanguageService.GetString("LNG_Stoped");
                        break;
                    case 5:
                        taskStateStr = TelsaFen.Common.IsFitLanguageService.GetString("LNG_Finish");
                        break;
                    default:
                        break;
                }
                return taskStateStr;
            }
        }
        public string startTimestr { get; set; }
        public string finishTimeStr { get; set; }
        public string planTimeStr { get; set; }
        public string description { get; set; }
        public int fail { get; set; }
        public int notrun { get; set; }
        public float percent { get; set; }
        public int running { get; set; }
        public float SuccessPercent
        {
            get
            {
                // The denominator counts only success and fail, so running and not-run devices do
                // not lower the ratio. Adding 0.0f makes the division below a float division. With
                // zero results it returns 0 instead of dividing.
                float total = success + fail + 0.0f;
                if (total == 0)
                {
                    return 0;
                }
                else
                {
                    // The ratio is rounded to two decimals by formatting and parsing before
                    // scaling. For example, success 2 and fail 1 give 0.6667, which becomes "0.67"
                    // and then about 67.
                    return float.Parse((success / total).ToString("0.00")) * 100;
                }
            }
        }
        public int success { get; set; }
        public int total { get; set; }
        /// <summary>
        /// area, taskPackage, taskVersionCheckType, timeout and suitVersion are set only from
        /// matching settings entries and stay null when those are absent.
        /// </summary>
        public string area { get; set; }
        public string taskPackage { get; set; }
        public string taskVersionCheckType { get; set; }
        public string timeout { get; set; }
        public string suitVersion { get; set; }
        public string taskRunTime
        {
            get; set;
        }
        public string runinfo
        {
            get
            {
                // Joins the localized labels with total, success, running, fail and notrun in that
                // order and ends with a full-width semicolon. Counters read zero when no run info
                // was matched.
                return (TelsaFen.Common.IsFitLanguageService.GetString("LNG_TotalNumber") + this.total + TelsaFen.Common.IsFitLanguageService.GetString("LNG_SuccessM") + this.success + TelsaFen.Common.IsFitLanguageService.GetString("LNG_RunningM") + this.running + TelsaFen.Common.IsFitLanguageService.GetString("LNG_FailedM") + this.fail + TelsaFen.Common.IsFitLanguageService.GetString("LNG_UnRunM") + this.notrun + "；");
            }
        }

    }
}
