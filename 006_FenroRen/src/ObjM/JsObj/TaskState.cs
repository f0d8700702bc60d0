/*
 * The members have fixed integer values, so renumbering one changes what a server state number
 * means.
 */
namespace FenroRen.ObjM.JsObj
{
    /// <summary>
    /// 服务器任务的状态（ServerTaskModel.state）：运行中的可停止，其余可（重新、继续）开始
    /// </summary>
    public enum task_state
    {
        TASK_NONE = 0,
        TASK_RENEW = 1,
        TASK_RUN = 2,
        TASK_PAUSE = 3,
        TASK_STOP = 4,
        TASK_FINISH = 5
    }
}
