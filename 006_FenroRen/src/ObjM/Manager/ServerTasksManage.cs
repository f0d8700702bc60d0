/*
 * Wraps the server's task endpoints under "/serverTasks". Each public method builds a path from a
 * task type, a task id and sometimes a control segment. It then calls one of the inherited
 * helpers: GetProtocol for reads, AddProtocol for creates, EditProtocol for updates and control
 * commands, and DeleteProtocol for removal. The reply goes into a new RequestResult. After every
 * request the inherited NetErr is passed through ChangeErrorMessage, so callers get readable text
 * when the server sent only an error code. One shared instance is reached through Instance.
 */
using TELSAFEN.JSONRPC;
using FenroRen.ManagerBase;
using FenroRen.ObjM.JsObj;
using TelsaFen.Common;
using IsFitDomain.SysMsg;
using System;
using System.Collections.Generic;

namespace FenroRen.ObjM.Manager
{
    /// <summary>
    /// 服务器任务管理
    /// </summary>
    public class ServerTasksManage : ManagerRemote
    {
        /// <summary>
        /// Backing field for Instance; it stays null until Instance is first read.
        /// </summary>
        private static ServerTasksManage instance = null;

        /// <summary>
        /// Created on first access and reused by later reads; the public constructor still allows
        /// separate instances that do not share this one.
        /// </summary>
        public static ServerTasksManage Instance
        {
            get
            {
                if (instance == null)
                { instance = new ServerTasksManage(); }
                return instance;
            }
        }

        #region 构造函数
        public ServerTasksManage()
        { }
        #endregion

        /// <summary>
        /// Root segment of every URL built in this class; the methods append "/" plus a task type,
        /// a task id or a fixed segment to it.
        /// </summary>
        private string urlServerTasks = "/serverTasks";

        /// <summary>
        /// 获取全部服务器任务
        /// </summary>
        /// <returns></returns>
        public RequestResult GetAllServerTasks(string taskType)
        {

            // taskType becomes the last path segment, so a type "x" requests "/serverTasks/x"; the
            // reply is read as a list of ServerTaskModel.
            string url = urlServerTasks + "/" + taskType;
            RequestResult rResult = new RequestResult();
            // No request body is sent; null is passed as the Object-typed payload.
            List<ServerTaskModel> result = GetProtocol<Object, List<ServerTaskModel>>(url, null);
            rResult.Result = result;
            // The error is taken from NetErr right after the request and passed through
            // ChangeErrorMessage; Result is filled in even when an error is present.
            rResult.Error = ChangeErrorMessage(NetErr);
            return rResult;
        }

        /// <summary>
        /// 添加服务器任务
        /// </summary>
        /// <param name="serverTaskModel"></param>
        /// <returns></returns>
        public RequestResult AddServerTask(ServerTaskModel serverTaskModel)
        {
            RequestResult rResult = new RequestResult();
            // The model is sent to the collection root with AddProtocol, and the reply is read
            // back as a ServerTaskModel.
            ServerTaskModel result = AddProtocol<ServerTaskModel, ServerTaskModel>(urlServerTasks, serverTaskModel);
            rResult.Result = result;
            rResult.Error = ChangeErrorMessage(NetErr);
            return rResult;
        }

        /// <summary>
        /// 复位任务前先检查设备，失败时返回失败设备的ID列表，成功时返回null
        /// 加锁，影响整个系统的检查，所以复位功能应该基于任务的表达式，这是任务的真正的覆盖目标和依据
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public RequestResult resetObjStateTask(string taskId, List<int> objs)
        {
            RequestResult rResult = new RequestResult();
            // The device id list is the body of an edit to
            // "/serverTasks/{taskId}/control/resetobjs". The reply is kept as a plain object, so
            // the caller must inspect or cast Result itself.
            object result = EditProtocol<List<int>, object>(urlServerTasks + "/" + taskId + "/control/resetobjs", objs);
            rResult.Result = result;
            rResult.Error = ChangeErrorMessage(NetErr);
            return rResult;
        }

        /// <summary>
        /// 更新服务器任务
        /// </summary>
        /// <param name="serverTaskModel"></param>
        /// <returns></returns>
        public RequestResult UpdateServerTask(ServerTaskModel serverTaskModel)
        {
            RequestResult rResult = new RequestResult();
            // Updates go to the collection root, not to a per-id path, so the task's identity must
            // be carried inside serverTaskModel.
            ServerTaskModel result = EditProtocol<ServerTaskModel, ServerTaskModel>(urlServerTasks, serverTaskModel);
            rResult.Result = result;
            rResult.Error = ChangeErrorMessage(NetErr);
            return rResult;
        }

        /// <summary>
        /// 删除服务器任务
        /// </summary>
        /// <param name="taskid"></param>
        /// <returns></returns>
        public RequestResult DeleteServerTask(string taskid)
        {
            string url = urlServerTasks + "/" + taskid;
            RequestResult rResult = new RequestResult();
            // The id travels only in the path, and the reply is read as a ServerTaskModel.
            ServerTaskModel result = DeleteProtocol<ServerTaskModel>(url);
            rResult.Result = result;
            rResult.Error = ChangeErrorMessage(NetErr);
            return rResult;
        }

        /// <summary>
        /// 服务器任务控制——启动、停止、暂停、继续
        /// 传入任务id，和操作标识——start/stop/pause/continue
        /// </summary>
        /// <param name="taskid"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public RequestResult ControlServerTask(string taskid, string action)
        {
            // action is inserted as given; for example, taskid "12" and action "pause" give
            // "/serverTasks/12/control/pause". The caller must pass one of the listed actions,
            // because the value is not checked here.
            string url = urlServerTasks + "/" + taskid + "/control/" + action;
            RequestResult rResult = new RequestResult();
            // Control commands use EditProtocol with a null body, and the reply is read as a
            // ServerTaskModel.
            ServerTaskModel result = EditProtocol<Object, ServerTaskModel>(url, null);
            rResult.Result = result;
            rResult.Error = ChangeErrorMessage(NetErr);
            return rResult;
        }

        /// <summary>
        /// 重启服务器任务
        /// </summary>
        /// <param name="taskid"></param>
        /// <returns></returns>
        public RequestResult RestartServerTask(string taskid, string plantimeStr)
        {
            string url = urlServerTasks + "/" + taskid + "/control/restart";

            // Restart uses the control path but sends a one-entry name/value list: name
            // "planTimeStr" with the caller's plantimeStr as value, passed on unchanged.
            List<TaskInfoJsonModel> paramlist = new List<TaskInfoJsonModel>();

            TaskInfoJsonModel param = new TaskInfoJsonModel();
            param.name = "planTimeStr";
            param.value = plantimeStr;
            paramlist.Add(param);

            RequestResult rResult = new RequestResult();
            ServerTaskModel result = EditProtocol<List<TaskInfoJsonModel>, ServerTaskModel>(url, paramlist);
            rResult.Result = result;
            rResult.Error = ChangeErrorMessage(NetErr);
            return rResult;
        }

        /// <summary>
        /// 获取任务的统计信息——开始时间
        /// </summary>
        /// <param name="taskid"></param>
        /// <returns></returns>
        public RequestResult GetServerTaskRunInfo(string taskid)
        {
            // Per-task statistics sit under "/runinfo" after the id; the all-tasks variant below
            // uses "/serverTasks/runinfo" with no id segment.
            string url = urlServerTasks + "/" + taskid + "/runinfo";
            RequestResult rResult = new RequestResult();
            ServerTaskRunInfo result = GetProtocol<Object, ServerTaskRunInfo>(url, null);
            rResult.Result = result;
            rResult.Error = ChangeErrorMessage(NetErr);
            return rResult;
        }

        /// <summary>
        /// 获取全部管理任务统计信息
        /// </summary>
        /// <returns></returns>
        public RequestResult GetAllServerTaskRunInfo()
        {
            string url = urlServerTasks + "/runinfo";
            RequestResult rResult = new RequestResult();
            List<ServerTaskRunInfo> result = GetProtocol<Object, List<ServerTaskRunInfo>>(url, null);
            rResult.Result = result;
            rResult.Error = ChangeErrorMessage(NetErr);
            return rResult;
        }

        /// <summary>
        /// 获取任务内设备的运行信息
        /// </summary>
        /// <param name="taskid"></param>
        /// <returns></returns>
        public RequestResult GetTaskDevRunDetail(string taskid)
        {
            // Device-level details for one task come from "/objsinfo" and are read as a list of
            // TaskObjInfoModel.
            string url = urlServerTasks + "/" + taskid + "/objsinfo";
            RequestResult rResult = new RequestResult();
            List<TaskObjInfoModel> result = GetProtocol<Object, List<TaskObjInfoModel>>(url, null);
            rResult.Result = result;
            rResult.Error = ChangeErrorMessage(NetErr);
            return rResult;
        }

        /// <summary>
        /// 错误信息转义
        /// </summary>
        /// <param name="sendError"></param>
        /// <returns></returns>
        private SendError ChangeErrorMessage(SendError sendError)
        {
            // A null error means the request reported no failure, and null is returned.
            if (sendError != null)
            {
                // When only a code arrived, a new SendError is built with the same code, the text
                // SysMessage.GetMessage returns for that code, and an empty string as the third
                // argument; a non-empty message is returned as received.
                if (string.IsNullOrEmpty(sendError.ErrMessage))
                {
                    return new SendError(new JRPCErorrObj(sendError.ErrCode,
                        SysMessage.GetMessage(sendError.ErrCode), string.Empty));
                }
                else
                {
                    return sendError;
                }
            }
            else
            {
                return null;
            }
        }
    }
}
