/*
 * View model of a measuring point holding its alarm, video relations and a list of linkage
 * handlers. Assigning a different alarm to AlarmInfo updates the model, notifies listeners and
 * runs linkages, first through AlarmManager and then each registered ILinkage's Check unless
 * IsNotLinkage is set. The linkage list is created lazily by AddLinkage and every access to it
 * locks the list itself. SourceMeteVM finds the point's source point through the owning ObjVM.
 */
using FenroRen.Alarm.Manager;
using FenroRen.Alarm.VM;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.JsObj;
using GARNOVIA.Common;
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.ObjectModel;
using TelsaFen.Common;

namespace FenroRen.ObjM.VM
{
    public class MeteVM : VMObjBase<MeteInstance>
    {
        private AlarmVM _Alarm;
        private bool m_IsNotLinkage;
        private ObjMonitoredVM m_ObjMonitoredVM;
        //录像关系
        private ObservableCollection<JsVideoRelation> m_VideoRelations;

        public override string ToString()
        {
            // Localized label followed by the point name and model id.
            return IsFitLanguageService.GetString("LNG_NameNM") + this.Model.Name + " Id:" + base.Model.Id;
        }

        public bool IsNotLinkage
        {
            get { return m_IsNotLinkage; }
            set
            {
                m_IsNotLinkage = value;
            }
        }
        /// <summary>
        /// Passes a null model; VideoRelations stays null and IsNotLinkage false here.
        /// </summary>
        protected MeteVM()
            : base(null)
        {

        }
        public MeteVM(MeteInstance mete)
            : base(mete)
        {
            IsNotLinkage = false;
            VideoRelations = new ObservableCollection<JsVideoRelation>();
        }

        public ObjMonitoredVM ObjVM
        {
            get { return m_ObjMonitoredVM; }
            set
            {
                m_ObjMonitoredVM = value;
            }
        }

        public VMObjBase<MeteInstance> SourceMeteVM
        {
            get
            {
                if (this.ObjVM != null)
                {
                    // The source id comes from the point's template; the result is whatever the
                    // owning object's FindMete returns.
                    string id = this.Model.MeteTemplate.SourceMeteId;
                    return this.ObjVM.FindMete(id);
                }
                return null;
            }
        }

        public ObservableCollection<JsVideoRelation> VideoRelations
        {
            get { return m_VideoRelations; }
            set { m_VideoRelations = value; }
        }

        /// <summary>
        /// 告警信息
        /// </summary>
        public AlarmVM AlarmInfo
        {
            get
            {
                return _Alarm;
            }
            set
            {
                // Reference comparison: assigning the same instance does nothing.
                if (_Alarm != value)
                {
                    if (_Alarm != null
                        && _Alarm.Model != null
                        && _Alarm.Model.State != null
                        && _Alarm.Model.State.currentState != null
                        && value != null
                        && value.Model != null
                        && value.Model.State != null
                        && value.Model.State.currentState != null)
                    {
                        FenroRen.Alarm.JsObj.JsAlarm JsAlarmOld = _Alarm.Model;
                        FenroRen.Alarm.JsObj.JsAlarm JsAlarmNew = value.Model;
                        //如果两对象的 序列号和状态相同则认为同一项告警，不推送信息变化
                        if (JsAlarmOld.SerialNo == JsAlarmNew.SerialNo
                            && JsAlarmOld.State.currentState.Equals(JsAlarmNew.State.currentState))
                        {
                            _Alarm = value;
                            return;
                        }
                    }


                    // A null value reaches here whenever the old alarm was non-null, and
                    // then resets the model's alarm.
                    Model.AlarmInfo = value != null ? value.Model : null;
                    _Alarm = value;
                    Notify("AlarmInfo");
                    //报警后立即发送一次 联动指令
                    AlarmManager.Instance.RunLinkage(this);
                    RunLinkage();//检查联动区域是否发送变化
                }
            }
        }
        //运行联动功能
        private void RunLinkage()
        {
            // IsNotLinkage skips only the local linkages; AlarmManager.RunLinkage was already
            // called.
            if (IsNotLinkage || this.Linkages == null)
            {
                return;
            }
            // Check runs while the list lock is held, so a Check must not add or remove linkages
            // of this point, since the foreach enumerates the list itself.
            lock (this.Linkages)
            {
                if (this.Linkages != null && this.Linkages.Count > 0)
                {
                    //遍历所有联动，并执行
                    foreach (ILinkage iLinkage in this.Linkages)
                    {
                        iLinkage.Check(this);//检查通道状态变化的联动
                    }
                }
            }
        }
        //添加联动视频切换事件
        public void AddLinkage(ILinkage linkage)
        {
            // Double-checked creation under a lock on this instance, so concurrent first calls
            // create one list; the same linkage may be added twice and is then checked twice.
            if (this.Linkages == null)
            {
                lock (this)
                {
                    if (this.Linkages == null)
                    {
                        this.Linkages = new List<ILinkage>();
                    }
                }
            }
            lock (this.Linkages)
            {
                this.Linkages.Add(linkage);
            }
        }
        //移除联动视频切换事件
        public void RemoveLinkage(ILinkage linkage)
        {
            if (this.Linkages == null)
            {
                return;
            }
            lock (this.Linkages)
            {
                // Removes only the first occurrence of the linkage.
                this.Linkages.Remove(linkage);
            }
        }
        //清除联动视频切换事件
        public void ClearLinkage()
        {
            if (this.Linkages == null)
            {
                return;
            }
            lock (this.Linkages)
            {
                this.Linkages.Clear();
            }
        }
        /// <summary>
        /// 重写通知状态改变方法
        /// </summary>
        /// <param name="propName"></param>
        public override void Notify(string propName)
        {
            base.Notify(propName);
        }
        /// <summary>
        /// Null until the first AddLinkage; callers test for null before locking it.
        /// </summary>
        private List<ILinkage> Linkages
        {
            get;
            set;
        }
        private delegate void OnValueChanged(MeteVM mete);
    }
}
