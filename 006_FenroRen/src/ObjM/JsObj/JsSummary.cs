/*
 * Holds a status summary for one object identified by objId. It carries alarm counters, child and
 * descendant counts, online and offline times, a state string, a template name and a list of extra
 * values. JsSummary and JsAddition are plain property bags with no logic, linked only through the
 * addition list, whose entries each carry a meteId, an objId and a string value. Nothing here
 * checks that the counters agree with one another, for example that childCountWithoutAlarm does
 * not exceed childCount.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FenroRen.ObjM.JsObj
{
    public class JsSummary
    {
        private List<JsAddition> additionP;
        private int alarmNotClearedP;
        private int alarmNotClosedLocalP;
        private string catalogP;
        private int childCountP;
        private int childCountWithoutAlarmP;
        private string curStateP;
        private int descendantCountP;
        private int monitorMeteCountP;
        private int noAlarmChildCountP;
        private int objIdP;
        private int offLineCountP;
        /// <summary>
        /// Both times are non-nullable DateTime, so an unset time reads as DateTime.MinValue rather
        /// than null. The only way to tell "never set" apart is to compare against that value.
        /// </summary>
        private DateTime offLineTimeP;
        private DateTime onLineTimeP;
        private string templateNameP;

        /// <summary>
        /// Starts as null and nothing here creates the list, so readers must check for null before
        /// iterating it.
        /// </summary>
        public List<JsAddition> addition
        {
            get { return additionP; }
            set { additionP = value; }
        }

        public int alarmNotCleared
        {
            get { return alarmNotClearedP; }
            set { alarmNotClearedP = value; }
        }

        public int alarmNotClosedLocal
        {
            get { return alarmNotClosedLocalP; }
            set { alarmNotClosedLocalP = value; }
        }

        public string catalog
        {
            get { return catalogP; }
            set { catalogP = value; }
        }

        public int childCount
        {
            get { return childCountP; }
            set { childCountP = value; }
        }

        public int childCountWithoutAlarm
        {
            get { return childCountWithoutAlarmP; }
            set { childCountWithoutAlarmP = value; }
        }

        public string curState
        {
            get { return curStateP; }
            set { curStateP = value; }
        }

        public int descendantCount
        {
            get { return descendantCountP; }
            set { descendantCountP = value; }
        }

        public int monitorMeteCount
        {
            get { return monitorMeteCountP; }
            set { monitorMeteCountP = value; }
        }

        public int noAlarmChildCount
        {
            get { return noAlarmChildCountP; }
            set { noAlarmChildCountP = value; }
        }

        public int objId
        {
            get { return objIdP; }
            set { objIdP = value; }
        }

        public int offLineCount
        {
            get { return offLineCountP; }
            set { offLineCountP = value; }
        }

        public DateTime offLineTime
        {
            get { return offLineTimeP; }
            set { offLineTimeP = value; }
        }

        public DateTime onLineTime
        {
            get { return onLineTimeP; }
            set { onLineTimeP = value; }
        }



        public string templateName
        {
            get { return templateNameP; }
            set { templateNameP = value; }
        }


    }

    /// <summary>
    /// One extra value attached to a summary. value is kept as a string, so any numeric meaning is
    /// left to the consumer, and objId is stored independently of the owning summary's objId, with
    /// no check that the two match.
    /// </summary>
    public class JsAddition
    {
        private int meteIdP;
        private int objIdP;
        private string valueP;

        public int meteId
        {
            get { return meteIdP; }
            set { meteIdP = value; }
        }

        public int objId
        {
            get { return objIdP; }
            set { objIdP = value; }
        }

        public string value
        {
            get { return valueP; }
            set { valueP = value; }
        }
    }
}
