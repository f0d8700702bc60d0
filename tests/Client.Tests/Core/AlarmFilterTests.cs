/*
 * Tests which alarms AlarmFilterManager.SearchFilter reports as hidden, one rule at a time. The
 * tests share the singletons AlarmFilterManager.Instance and ObjCfgManager.Instance, and Hidden
 * resets only the client rule list. Obj builds bare monitored objects, and TreeTests uses it too.
 */
using System.Collections.Generic;
using FenroRen.Alarm.JsObj;
using FenroRen.Alarm.Manager;
using FenroRen.Alarm.VM;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using FenroRen.Template.Model;
using Xunit;

namespace Client.Tests.Core
{
    /// <summary>
    /// AlarmFilterManager.SearchFilter: which alarms a running filter rule hides.
    /// </summary>
    public class AlarmFilterTests
    {
        /// <summary>
        /// Returns true when the alarm is filtered out. Clearing first means rules left by earlier
        /// calls cannot affect the result.
        /// </summary>
        private static bool Hidden(JsAlarmFilterRule rule, JsAlarm alarm)
        {
            AlarmFilterManager filters = AlarmFilterManager.Instance;
            filters.ClientFilterRules.Clear();
            filters.ClientFilterRules.Add(new JsAlarmFilterRuleVM(rule));
            return filters.SearchFilter(alarm);
        }

        [Fact]
        public void MeteRuleHidesOnlyThatMeteOfThatDevice()
        {
            // A METE rule needs both the alarm's Id to equal meteId and its DeviceId to equal
            // objId. Id 3 on device 7 is hidden, but the same Id on device 8 is not.
            JsAlarmFilterRule rule = new JsAlarmFilterRule { name = "m", filterCondition = ALARM_FILTER_CONDITION.METE, objId = "7", meteId = "3" };
            Assert.True(Hidden(rule, new JsAlarm { Id = 3, DeviceId = "7" }));
            Assert.False(Hidden(rule, new JsAlarm { Id = 3, DeviceId = "8" }));
        }

        [Fact]
        public void StoppedRuleHidesNothing()
        {
            // This is the matching rule from the test above, but with state STOP, so the same
            // alarm stays visible.
            JsAlarmFilterRule rule = new JsAlarmFilterRule { name = "s", filterCondition = ALARM_FILTER_CONDITION.METE, objId = "7", meteId = "3", state = ALARM_FILTER_STATE.STOP };
            Assert.False(Hidden(rule, new JsAlarm { Id = 3, DeviceId = "7" }));
        }

        [Fact]
        public void AreaRuleHidesAlarmsOfDevicesBelowTheArea()
        {
            ObjMonitoredVM area = Obj("100", "AREA");
            ObjMonitoredVM device = Obj("101", "UPS");
            area.Children.Add(device);
            // The area is cached under "100", the rule's objId. Device 101 sits below it and is
            // hidden, while 102 is under no area and is not.
            ObjCfgManager.Instance.ObjWorthCache["100"] = area;

            JsAlarmFilterRule rule = new JsAlarmFilterRule { name = "a", filterCondition = ALARM_FILTER_CONDITION.AREA, objId = "100" };
            Assert.True(Hidden(rule, new JsAlarm { Id = 1, DeviceId = "101" }));
            Assert.False(Hidden(rule, new JsAlarm { Id = 1, DeviceId = "102" }));
        }

        [Fact]
        public void LevelRuleSkipsAnAlarmOfAnUnknownDevice()
        {
            JsAlarmFilterRule rule = new JsAlarmFilterRule { name = "l", filterCondition = ALARM_FILTER_CONDITION.LEVEL, level = "2" };
            // Device 404 is in no cache, so even an alarm whose AlarmLevel equals the rule's level
            // "2" stays visible.
            Assert.False(Hidden(rule, new JsAlarm { Id = 1, DeviceId = "404", AlarmLevel = 2 }));
        }

        /// <summary>
        /// The template's Id and Catalog are both set to the given catalog.
        /// </summary>
        internal static ObjMonitoredVM Obj(string id, string catalog)
        {
            return new ObjMonitoredVM(new ObjMonitored
            {
                Id = id,
                Name = "obj" + id,
                Template = new ObjTemplate { Id = catalog, Catalog = catalog },
                Metes = new List<MeteInstance>(),
                Children = new List<ObjMonitored>()
            });
        }
    }
}
