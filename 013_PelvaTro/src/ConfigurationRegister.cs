using DynamicDraw.ComponentsInterface;
using ElvaDor.Board;

namespace PelvaTro
{
    /// <summary>
    /// 组态面板登记：把绑定监控对象的面板模板交给设计器的模板管理，
    /// 设计器载入布局、看板放置面板时按模板 Id 查找（CtrlDrawManager.Find）
    /// </summary>
    public static class ConfigurationRegister
    {
        /// <summary>
        /// 登记 ElvaDor 的量面板、设备面板与本模块的摄像机、低压配电柜
        /// </summary>
        public static void Register()
        {
            CtrlDrawManager.Instance.Reg(typeof(BoardCtrlTemplate).Assembly);
            CtrlDrawManager.Instance.Reg(typeof(ConfigurationRegister).Assembly);
        }
    }
}
