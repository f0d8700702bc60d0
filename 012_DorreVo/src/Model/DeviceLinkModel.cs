/*
 * Holds one device's link to a linkage rule and the commands it may run. Check hands the monitored
 * object to ExcecuteCmd. For every command whose ActionJs is checked, ExcecuteCmd finds the rule
 * whose RuleId equals LinkageRuleId in LinkageManager.Instance.ClientRules. It executes the
 * command only when the object's current alarm type Id is among that rule's ConditionAlarmTypes.
 * DeviceId, LinkageRuleId and LinkageState raise PropertyChanged when set; pid and Cmds do not.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using FenroRen.Cache;
using FenroRen.ObjM.VM;

namespace DorreVo.Model
{
    public class DeviceLinkModel : INotifyPropertyChanged, IDeviceLinkage
    {
        #region Property
        public event PropertyChangedEventHandler PropertyChanged;
        int _pid = -1;
        public virtual void Notify(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        public int pid
        {
            get { return _pid; }
            set { _pid = value; }
        }
        string deviceId = string.Empty;
        public string DeviceId
        {
            get
            {
                return deviceId;
            }
            set
            {
                deviceId = value;
                Notify("DeviceId");
            }
        }

        string linkageRuleId = string.Empty;
        public string LinkageRuleId
        {
            get
            {
                return linkageRuleId;
            }
            set
            {
                linkageRuleId = value;
                Notify("LinkageRuleId");
            }
        }

        int linkageState = 0;
        public int LinkageState
        {
            get
            {
                return linkageState;
            }
            set
            {
                linkageState = value;
                Notify("LinkageState");
            }
        }

        List<LinkageCmd> cmds;
        public List<LinkageCmd> Cmds
        {
            get { return cmds; }
            set { cmds = value; }
        }
        #endregion

        public DeviceLinkModel()
        {
            // Cmds starts as an empty list, so a model with no commands runs nothing.
            Cmds = new List<LinkageCmd>();
        }

        public void Check(ObjMonitoredVM objvm)
        {
            ExcecuteCmd(objvm);
        }

        public void ExcecuteCmd(ObjMonitoredVM objvm)
        {
            foreach (var v in Cmds)
            {
                if (v.ActionJs.IsChecked)
                {
                    // The rule is looked up again for each checked command; without a matching
                    // rule, nothing runs.
                    var rule = DorreVo.Manager.LinkageManager.Instance.ClientRules.Where(i => i.RuleId == linkageRuleId).FirstOrDefault();
                    if (rule!=null)
                    {
                        List<DataTreeItem> AlarmTypes = rule.ConditionAlarmTypes;
                        // An object with no current AlarmInfo, or a rule with no alarm types, runs
                        // no command.
                        if (AlarmTypes != null && objvm.AlarmInfo != null)
                        {
                            // Ids are compared as strings, so the alarm model's Id is turned into
                            // text first.
                            DataTreeItem find = AlarmTypes.Where(it => it.Id == objvm.AlarmInfo.Model.Id.ToString()).FirstOrDefault();
                            if (find != null)
                            {
                                // A false result from Execute does not stop the remaining
                                // commands.
                                v.Execute(objvm);
                            }
                        }
                    }
                }
            }
        }
    }
}
