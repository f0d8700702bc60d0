using FenroRen.ObjM.VM;

namespace FenroRen
{
    /// <summary>
    /// 告警联动：测点值变化时由告警管理和测点检查是否触发（实现见 DorreVo.Model.Linkage）
    /// </summary>
    public interface ILinkage
    {
        bool Check(MeteVM mete);
    }
}
