/*
 * Represents a server-side task. It holds identity, name, type, creator, timestamps kept as
 * strings, a numeric state, timer settings and a list of name/value parameters in
 * TaskInfoJsonModel entries. Apart from stateStr, every member is a field-backed property.
 * stateStr is read-only and derives display text from state through the language service on each
 * read.
 */
using System.Collections.Generic;
using System.Text;
using TelsaFen.Common;

namespace FenroRen.ObjM.JsObj
{
    public class ServerTaskModel
    {
        private string taskIDP;
        private string taskNameP;
        private string createTimeStrP;
        private string createUserP;
        private string taskTypeP;
        /// <summary>
        /// Null until assigned. Each TaskInfoJsonModel entry is a name/value string pair, and
        /// nothing here rejects duplicate names.
        /// </summary>
        private List<TaskInfoJsonModel> taskInfoJsonP;
        private int stateP;
        private string startTimestrP;
        private string finishTimeStrP;
        private string planTimeStrP;
        private string descriptionP;
        private int timerRunP;
        private int intervalP;

        public string taskID
        {
            get { return taskIDP; }
            set { taskIDP = value; }
        }

        public string taskName
        {
            get { return taskNameP; }
            set { taskNameP = value; }
        }

        public string createTimeStr
        {
            get { return createTimeStrP; }
            set { createTimeStrP = value; }
        }

        public string createUser
        {
            get { return createUserP; }
            set { createUserP = value; }
        }

        public string taskType
        {
            get { return taskTypeP; }
            set { taskTypeP = value; }
        }

        public List<TaskInfoJsonModel> taskInfoJson
        {
            get { return taskInfoJsonP; }
            set { taskInfoJsonP = value; }
        }

        public int state
        {
            get { return stateP; }
            set { stateP = value; }
        }

        /// <summary>
        /// Computed on every read rather than stored, so a later change to state shows up at the
        /// next read.
        /// </summary>
        public string stateStr
        {
            get
            {
                //0:新建   1:已启动，尚未执行, 2:执行中   3:正在停止   4:已停止  5:全部执行完成
                string res = "";
                // Each known state maps to one language key; for example, state 2 yields the text
                // for LNG_Running. Any value outside 0 to 5, such as -1 or 6, falls through to
                // default and returns the empty string, never null.
                switch (state)
                {
                    case 0:
                        res = IsFitLanguageService.GetString("LNG_New");
                        break;
                    case 1:
                        res = IsFitLanguageService.GetString("LNG_StartAgain");
                        break;
                    case 2:
                        res = IsFitLanguageService.GetString("LNG_Running");
                        break;
                    case 3:
                        res = IsFitLanguageService.GetString("LNG_Stoping");
                        break;
                    case 4:
                        res = IsFitLanguageService.GetString("LNG_Stoped");
                        break;
                    case 5:
                        res = IsFitLanguageService.GetString("LNG_Finish");
                        break;
                    default:
                        break;
                }
                return res;
            }
        }

        /// <summary>
        /// The start, finish and plan times stay strings and are never parsed here, so their format
        /// depends on the producer.
        /// </summary>
        public string startTimestr
        {
            get { return startTimestrP; }
            set { startTimestrP = value; }
        }

        public string finishTimeStr
        {
            get { return finishTimeStrP; }
            set { finishTimeStrP = value; }
        }

        public string planTimeStr
        {
            get { return planTimeStrP; }
            set { planTimeStrP = value; }
        }

        public string description
        {
            get { return descriptionP; }
            set { descriptionP = value; }
        }

        /// <summary>
        /// timerRun and interval are stored as plain ints. Nothing here interprets them, fixes
        /// interval's unit or requires it to be positive.
        /// </summary>
        public int timerRun
        {
            get { return timerRunP; }
            set { timerRunP = value; }
        }

        public int interval
        {
            get { return intervalP; }
            set { intervalP = value; }
        }
    }



    /// <summary>
    /// A single task parameter: a name and a value, both strings and both null until assigned.
    /// </summary>
    public class TaskInfoJsonModel
    {
        private string nameP;
        private string valueP;

        public string name
        {
            get { return nameP; }
            set { nameP = value; }
        }

        public string value
        {
            get { return valueP; }
            set { valueP = value; }
        }
    }
}
