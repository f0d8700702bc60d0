/*
 * Plain data holder implementing IFilterRule: a rule's name, id, priority and filter condition,
 * all freely settable with no validation or defaults.
 */
using FenroRen.Alarm.Impl;
using FenroRen.Alarm.JsObj;

namespace FenroRen.Alarm.Model
{
    class FilterRule : IFilterRule
    {
        public string Name
        {
            get; set;
        }

        public string Id
        {
            get; set;
        }


        public int Priority
        {
            set; get;
        }

        public ALARM_FILTER_CONDITION filterCondition
        {
            get; set;
        }

    }
}
