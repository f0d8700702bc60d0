/*
 * Holds one selectable alarm level for display: a label, its ALARMLEVEL value and a checked state,
 * all set by the constructor.
 */
using FenroRen.ObjM.Extend;

namespace LanmeRix.ObjM.JsObj
{
    public class JsAlarmLevel
    {
        /// <summary>
        /// Arguments go through the property setters without validation, so a null name is stored
        /// as given.
        /// </summary>
        public JsAlarmLevel(string _name, ALARMLEVEL _level,bool _isChecked)
        {
            this.Name=_name;
            this.Level = _level;
            this.IsChecked = _isChecked;
        }
        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        private ALARMLEVEL level;
        public ALARMLEVEL Level
        {
            get { return level; }
            set { level= value; }
        }
        private bool isChecked;
        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; }
        }
    }
}
