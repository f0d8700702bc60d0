/*
 * Wraps alarm data models in view models for the interface. AlarmVM ties an alarm to its hierarchy
 * object and an optional MeteVM, keeps its state wrapper in step with the model, and defines alarm
 * identity by uuid or serial number. The filter-rule VM exposes Start, Stop and Delete commands.
 * Each command is a small CmdBase subclass that forwards its rule to AlarmFilterManager and raises
 * a state notice where needed. The master-slave rule VM validates its fields for data binding
 * through IDataErrorInfo, checking names against the rules AlarmFilterManager already holds. Both
 * rule VMs can clone themselves and record the instance they were cloned from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GARNOVIA.Common;
using FenroRen.Alarm.JsObj;
using System.Windows.Input;
using FenroRen.Alarm.Manager;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;
using TelsaFen.Common;

namespace FenroRen.Alarm.VM
{
    /// <summary>
    /// js里对象和界面上对象的储存
    ///  一一对应的。
    /// </summary>
    public class AlarmVM : VMObjBase<JsAlarm>, IEquatable<AlarmVM>
    {
        /// <summary>
        /// 结构体
        /// </summary>
        private VMObjBase<JsAlarmState> _State;

        /// <summary>
        /// 选择告警
        /// </summary>
        private bool _IsChecked;

        /// <summary>
        /// 层级对象VM
        /// </summary>
        private ObjMonitoredVM _ObjVM;

        /// <summary>
        /// 测点VM
        /// </summary>
        private VMObjBase<MeteInstance> _MeteVM;

        /// <summary>
        /// 层级对象VM
        /// </summary>
        public ObjMonitoredVM ObjVM
        {
            // AlarmStatisManager walks up the Parent chain from this object's Model to match
            // alarms to a hierarchy level and to find their area ids.
            get { return _ObjVM; }
            protected set { _ObjVM = value; }
        }

        /// <summary>
        /// 测点VM
        /// </summary>
        public VMObjBase<MeteInstance> MeteVM
        {
            // Null when the alarm was created with the two-argument constructor.
            get { return _MeteVM; }
            protected set { _MeteVM = value; }
        }

        /// <summary>
        /// 结构体
        /// </summary>
        public VMObjBase<JsAlarmState> State
        {
            get { return _State; }
            set
            {
                // A new wrapper is stored only when it is a different instance. The alarm model's
                // State is then replaced with the wrapper's model so the two agree, and bindings
                // are notified.
                if (_State != value)
                {
                    _State = value;
                    this.Model.State = value.Model;
                    this.Notify("State");
                }
            }
        }

        /// <summary>
        /// 选择告警
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                if (_IsChecked != value)
                {
                    _IsChecked = value;
                    this.Notify("IsChecked");
                }
            }
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="alarm"></param>
        public AlarmVM(JsAlarm alarm, ObjMonitoredVM objVM)
            : base(alarm)
        {
            // State is written to the field directly, so construction raises no change notice. The
            // wrapper is built over alarm.State.
            ObjVM = objVM;
            _State = new VMObjBase<JsAlarmState>(alarm.State);
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="alarm"></param>
        public AlarmVM(JsAlarm alarm, ObjMonitoredVM objVM, VMObjBase<MeteInstance> meteVM)
            : base(alarm)
        {
            // Unlike the two-argument constructor, this one also sets MeteVM, which lets
            // AlarmStatisManager count the alarm in its Type statistics.
            ObjVM = objVM;

            MeteVM = meteVM;

            _State = new VMObjBase<JsAlarmState>(alarm.State);
        }

        /// <summary>
        /// 判断两个告警是否相等：先判断ID 
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(AlarmVM other)
        {
            // Reference equality is checked first. When this alarm has a uuid, uuid alone decides;
            // otherwise SerialNo decides. Example: with both uuids null and both SerialNo values
            // equal to 7, the result is true.
            if (this == other)
            {
                return true;
            }
            if (this.Model.uuid != null)
            {
                return this.Model.uuid == other.Model.uuid;
            }
            return this.Model.SerialNo == other.Model.SerialNo;
        }
    }


    /// <summary>
    /// 告警测共配置VM【服务器端过滤的配置（无服务器参数反馈）】
    /// </summary>
    public class JsAlarmMeteConfigVM : VMObjBase<JsAlarmMeteConfig>
    {
        /// <summary>
        /// 构造，new 一个告警配置类VM时需要传入告警配置类（告警配置类在界面时用于保存值）
        /// </summary>
        /// <param name="config"></param>
        public JsAlarmMeteConfigVM(JsAlarmMeteConfig config)
            : base(config)
        {
            if (config != null)
            {
            }
        }

    }

    /// <summary>
    /// 告警设备共配置VM【服务器端过滤的配置（无服务器参数反馈）】
    /// </summary>
    public class JsAlarmDeviceConfigVM : VMObjBase<JsAlarmDeviceConfig>
    {
        /// <summary>
        /// 构造，new 一个告警配置类VM时需要传入告警配置类（告警配置类在界面时用于保存值）
        /// </summary>
        /// <param name="config"></param>
        public JsAlarmDeviceConfigVM(JsAlarmDeviceConfig config)
            : base(config)
        {
            if (config != null)
            {
            }
        }

    }

    /// <summary>
    /// 告警过滤规则VM
    /// </summary>
    public class JsAlarmFilterRuleVM : VMObjBase<JsAlarmFilterRule>
    {
        /// <summary>
        /// 构造，new 一个告警过滤规则VM时需要传入告警过滤规则（告警过滤规则在界面时用于保存值
        /// </summary>
        /// <param name="rule"></param>
        public JsAlarmFilterRuleVM(JsAlarmFilterRule rule) : base(rule)
        {
            if (rule != null)
            {
            }
        }

        /// <summary>
        /// 删除命令
        /// </summary>
        public ICommand DeleteCmd
        {
            // Each read builds a new command bound to this rule. None of the three command getters
            // caches its command.
            get { return new DelCmd(this); }
        }

        /// <summary>
        /// 停止命令
        /// </summary>
        public ICommand StopCmd
        {
            get { return new Stop(this); }
        }
        /// <summary>
        /// 启动命令
        /// </summary>
        public ICommand StartCmd
        {
            get { return new Start(this); }
        }

        /// <summary>
        /// 克隆源对象
        /// </summary>
        private JsAlarmFilterRuleVM _CloneSource;

        /// <summary>
        /// 克隆当前实例，并设置克隆源
        /// </summary>
        /// <returns></returns>
        public JsAlarmFilterRuleVM clone()
        {
            // The copy wraps the result of Model.Clone() and records this instance in
            // _CloneSource.
            JsAlarmFilterRuleVM rtn = new JsAlarmFilterRuleVM(Model.Clone())
            {
                _CloneSource = this
            };
            return rtn;
        }

        /// <summary>
        /// 设置关联值
        /// </summary>
        public void SetLinkage(JsAlarmFilterRule other)
        {
            // Property names are passed as strings, so renaming a property on the rule model is
            // not caught at compile time here.
            this.TrySetPropertyByName("name", other.name);
            this.TrySetPropertyByName("pos", other.pos);
            this.TrySetPropertyByName("id", other.id);
            this.TrySetPropertyByName("state", other.state);
            this.TrySetPropertyByName("autoRun", other.autoRun);
        }
    }

    /// <summary>
    /// 停止命令
    /// </summary>
    class Stop : CmdBase
    {
        public Stop(JsAlarmFilterRuleVM alarmFilter)
            : base(alarmFilter)
        {

        }

        /// <summary>
        /// 执行函数
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            // Does nothing when there is no rule. After stopping, the state notice is raised
            // regardless of what the stop did.
            if (this._FilterRule != null)
            {
                AlarmFilterManager.Instance.StopAlarmFilter(this._FilterRule);
                this._FilterRule.Notify("state");
            }
        }
    }
    /// <summary>
    /// 启动命令
    /// </summary>
    class Start : CmdBase
    {
        public Start(JsAlarmFilterRuleVM alarmFilter)
            : base(alarmFilter)
        {

        }

        /// <summary>
        /// 执行函数
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            if (this._FilterRule != null)
            {
                // The rule model is registered with the manager before it is started. The state
                // notice is raised only when BeginAlarmFilter reports success.
                AlarmFilterManager.Instance.AddAlarmFilter(this._FilterRule.Model);
                var result = AlarmFilterManager.Instance.BeginAlarmFilter(this._FilterRule);
                if (result)
                    this._FilterRule.Notify("state");
            }
        }
    }

    /// <summary>
    /// 删除命令
    /// </summary>
    class DelCmd : CmdBase
    {
        public DelCmd(JsAlarmFilterRuleVM alarmFilter)
            : base(alarmFilter)
        {

        }

        /// <summary>
        /// 执行函数
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            if (this._FilterRule != null)
            {
                // The rule is stopped before it is removed by its Model.name. Unlike Stop, no
                // state notice follows.
                AlarmFilterManager.Instance.StopAlarmFilter(this._FilterRule);
                AlarmFilterManager.Instance.RemoveAlarmFilter(this._FilterRule.Model.name);
            }
        }
    }


    /// <summary>
    /// 主从告警配置VM
    /// </summary>
    public class JsAlarmMasterSlaveRuleVM : VMObjBase<JsAlarmMasterSlaveRule>, IDataErrorInfo
    {
        /// <summary>
        /// Observable copy of Model.listSlaves for binding, created on the first read of listSlave.
        /// </summary>
        private ObservableCollection<JsSlave> _listSlave;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="rule"></param>
        public JsAlarmMasterSlaveRuleVM(JsAlarmMasterSlaveRule rule)
            : base(rule)
        {
            if (rule != null)
            {
            }
        }

        /// <summary>
        /// 是否不检查重名
        /// </summary>
        private bool _NotCheck;
        /// <summary>
        /// When true, the Name check below skips the search for duplicate names.
        /// </summary>
        public bool NotCheck
        {
            get { return _NotCheck; }
            set { _NotCheck = value; }
        }

        /// <summary>
        /// 主告警对象
        /// </summary>
        public string Master
        {
            get
            {
                return Model.MasterName;
            }
        }

        /// <summary>
        /// 从告警对象组
        /// </summary>
        public string Slaves
        {
            get
            {
                // Example: slaves named A and B give A, a newline, B and a newline. No slaves, or
                // a null list, give an empty string.
                StringBuilder sb = new StringBuilder();
                if (this.Model.listSlaves != null)
                {
                    foreach (JsSlave item in this.Model.listSlaves)
                    {
                        sb.Append(item.Name + "\n");
                    }
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// 站点从告警对象组
        /// </summary>
        public ObservableCollection<JsSlave> listSlave
        {
            get
            {
                // Reading creates an empty model list if none exists, then builds the observable
                // collection once from it. ObservableCollection copies the list's items, so adds
                // or removes on one side are not seen on the other until the setter writes a
                // snapshot back with ToList.
                if (this.Model.listSlaves == null)
                {
                    this.Model.listSlaves = new List<JsSlave>();
                }
                if (_listSlave == null)
                {
                    _listSlave = new ObservableCollection<JsSlave>(this.Model.listSlaves);
                }
                return _listSlave;
            }
            set
            {
                if (_listSlave != value)
                {
                    _listSlave = value;
                    this.Model.listSlaves = _listSlave.ToList();
                }
            }
        }

        /// <summary>
        /// 错误
        /// </summary>
        public string Error
        {
            // Reports the first failing field in the order Name, MasterId, AreaId, DevId. A
            // passing Name check returns an empty string while the other checks return null, so
            // Error is null when every field passes.
            get
            {
                string ret = this["Name"];
                if (string.IsNullOrWhiteSpace(ret))
                {
                    ret = this["MasterId"];
                }
                if (string.IsNullOrEmpty(ret))
                {
                    ret = this["AreaId"];
                }
                if (string.IsNullOrEmpty(ret))
                {
                    ret = this["DevId"];
                }
                return ret;
            }
        }

        /// <summary>
        /// 界面参数检测
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public string this[string columnName]
        {
            get
            {
                string name;
                ValidationResult result;
                // Column names are compared after ToLower, so any casing of Name, MasterId, AreaId
                // or DevId matches. Any other column yields null, meaning no error.
                switch (columnName.ToLower())
                {
                    case "name":
                        name = this.Model.Name;
                        // An empty or whitespace name gets the cannot-be-empty message. When
                        // duplicate checking is on and a stored rule has the same name text, the
                        // already-exists message replaces it.
                        if (string.IsNullOrWhiteSpace(name))
                        {
                            result = new ValidationResult(false, IsFitLanguageService.GetString("LNG_NameCannotBeEmpty"));
                            if (!this.NotCheck)
                            {
                                foreach (var model in AlarmFilterManager.Instance.AlarmMasterSlaveRules)
                                {
                                    if (model.Model.Name == name)
                                    {
                                        result = new ValidationResult(false, IsFitLanguageService.GetString("LNG_NameAlreadyeExists"));
                                    }
                                }
                            }
                            if (result != null && !result.IsValid)
                            {
                                return result.ErrorContent.ToString();
                            }
                            return string.Empty;
                        }
                        else
                        {
                            result = new ValidationResult(true, null);
                        }
                        // A non-empty name is valid unless NotCheck is false and a rule in
                        // AlarmFilterManager.AlarmMasterSlaveRules has exactly the same Name. The
                        // comparison is case-sensitive, so names that differ only in case both
                        // pass.
                        if (!this.NotCheck)
                        {
                            foreach (var model in AlarmFilterManager.Instance.AlarmMasterSlaveRules)
                            {
                                if (model.Model.Name == name)
                                {
                                    result = new ValidationResult(false, IsFitLanguageService.GetString("LNG_NameAlreadyeExists"));
                                }
                            }
                        }
                        if (result != null && !result.IsValid)
                        {
                            return result.ErrorContent.ToString();
                        }
                        return string.Empty;
                    case "masterid":
                        // MasterId is required whatever the condition.
                        if (string.IsNullOrEmpty(this.Model.MasterId))
                        {
                            return IsFitLanguageService.GetString("LNG_CustomKey44");
                        }
                        break;
                    case "areaid":
                        // AreaId is required only when the condition is AREA, and DevId below only
                        // when it is DEVICE.
                        if (string.IsNullOrEmpty(this.Model.AreaId) && this.Model.condition == ALARM_MASTERSLAVE_CONDITION.AREA)
                        {
                            return IsFitLanguageService.GetString("LNG_CustomKey46");
                        }
                        break;
                    case "devid":
                        if (string.IsNullOrEmpty(this.Model.DevId) && this.Model.condition == ALARM_MASTERSLAVE_CONDITION.DEVICE)
                        {
                            return IsFitLanguageService.GetString("LNG_CustomKey47");
                        }
                        break;
                }
                return null;
            }
        }

        /// <summary>
        /// 克隆源对象
        /// </summary>
        private JsAlarmMasterSlaveRuleVM _CloneSource;

        /// <summary>
        /// 克隆当前实例，并设置克隆源
        /// </summary>
        /// <returns></returns>
        public JsAlarmMasterSlaveRuleVM clone()
        {
            // Follows the same pattern as the filter-rule clone: it wraps Model.Clone() and
            // records this instance in _CloneSource.
            JsAlarmMasterSlaveRuleVM rtn = new JsAlarmMasterSlaveRuleVM(Model.Clone())
            {
                _CloneSource = this
            };
            return rtn;
        }
    }
}
