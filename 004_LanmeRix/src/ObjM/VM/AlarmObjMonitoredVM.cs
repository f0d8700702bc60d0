/*
 * Alarm-module views attached to monitored objects through ExtBusinessInterface. Init gives each
 * direct child a StationVM, an AreaVM or a plain AlarmObjMonitoredVM according to its template. A
 * child that already has any interface keeps it.
 */
using FenroRen.ExtendBusinessInterface;
using FenroRen.ObjM.VM;
using FenroRen.Template.Extend;

namespace LanmeRix.ObjM.VM
{
    /// <summary>
    /// 告警模块挂在监控对象上的视图（ObjMonitoredVM.ExtBusinessInterface）；区域为 AreaVM，站点为 StationVM
    /// </summary>
    public class AlarmObjMonitoredVM : ObjBusinessExtInterface
    {
        public AlarmObjMonitoredVM(ObjMonitoredVM objM)
        {
            this.ObjM = objM;
        }

        /// <summary>
        /// 监控对象
        /// </summary>
        public ObjMonitoredVM ObjM { get; private set; }

        /// <summary>
        /// 给还没有告警视图的子对象挂上视图，告警对象树按子对象的视图类别取区域、站点
        /// </summary>
        public void Init()
        {
            // Does not recurse; deeper levels are untouched by this call.
            foreach (ObjMonitoredVM child in this.ObjM.Children)
            {
                if (child.ExtBusinessInterface == null)
                {
                    // Station is tested first, so a template that counts as both station and area
                    // gets a StationVM.
                    if (child.Model.Template.IsStation())
                    {
                        child.ExtBusinessInterface = new StationVM(child);
                    }
                    else if (child.Model.Template.IsArea())
                    {
                        child.ExtBusinessInterface = new AreaVM(child);
                    }
                    else
                    {
                        child.ExtBusinessInterface = new AlarmObjMonitoredVM(child);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 区域的告警视图
    /// </summary>
    public class AreaVM : AlarmObjMonitoredVM
    {
        public AreaVM(ObjMonitoredVM objM)
            : base(objM)
        {
        }
    }

    /// <summary>
    /// 站点的告警视图
    /// </summary>
    public class StationVM : AlarmObjMonitoredVM
    {
        public StationVM(ObjMonitoredVM objM)
            : base(objM)
        {
        }
    }
}
