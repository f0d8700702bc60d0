/*
 * Holds one threshold record as read-write properties over private fields, with no validation or
 * conversion in any accessor. Threshold is a float, while highThreshold and lowThreshold store
 * strings, so nothing links or parses these three values against each other.
 */
using System;

namespace FenroRen.ObjM.JsObj
{
    public class TThreshold
    {
        /// <summary>
        /// Unset, AlarmLevel reads as zero and Threshold as 0.0, while every string field reads as
        /// null.
        /// </summary>
        private int alarmLevel;

        private string id;

        private string singnalNumber;

        private float threshold;

        private string type;

        private string alarmID;
        private string highThresholdValue;
        private string lowThresholdValue;
                
        public int AlarmLevel
        {
            get { return alarmLevel; }
            set { alarmLevel = value; }
        }
        
        public string ID
        {
            get { return id; }
            set { id = value; }
        }

        public string SingnalNumber
        {
            get { return singnalNumber; }
            set { singnalNumber = value; }
        }

        public float Threshold
        {
            get { return threshold ; }
            set { threshold = value; }
        }

        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// NMAlarmID reads and writes the alarmID field, so the property and field names differ.
        /// </summary>
        public string NMAlarmID
        {
            get { return alarmID; }
            set { alarmID = value; }
        }

        public string highThreshold
        {
            get { return highThresholdValue; }
            set { highThresholdValue = value; }
        }

        public string lowThreshold
        {
            get { return lowThresholdValue; }
            set { lowThresholdValue = value; }
        }



    }
}
