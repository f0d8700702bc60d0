/*
 * Keeps one shared registry of LinkageCmd objects keyed by name, along with the flat list of
 * actions the server reports as supported. Callers fill the registry through Register and later
 * look commands up or run them by name; GetCmd and Register both lock the dictionary itself.
 * GetActionFromSvr rebuilds CmdForServer from the server's grouped reply, and Free disposes each
 * registered command.
 */
namespace DorreVo.Manager
{
    using FenroRen.ManagerBase;
    using FenroRen.ObjM.JsObj;
    using FenroRen.ObjM.Manager;
    using FenroRen.ObjM.VM;
    using TelsaFen.Common;
    using DorreVo.jsObj;
    using DorreVo.Model;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public class LinkageCmdManager
    {
        #region 实例化生成
        /// <summary>
        /// Created eagerly when the type is first used, so every caller of Instance shares this one
        /// registry.
        /// </summary>
        private static LinkageCmdManager _Instance = new LinkageCmdManager();
        public static LinkageCmdManager Instance
        {
            get
            {
                return _Instance;
            }
        }
        public LinkageCmdManager() { Cmds = new Dictionary<string, LinkageCmd>(); }
        #endregion

        #region -析构函数--
        /// <summary>
        /// Disposes each command but leaves them in the dictionary, so GetCmd can still return them
        /// afterwards.
        /// </summary>
        public void Free()
        {
            foreach (LinkageCmd cmd in this.CmdList)
            {
                cmd.Dispose();
            }
        }
        #endregion -释放--

        /// <summary>
        /// 从服务端获得支持的操作列表
        /// </summary>
        public void GetActionFromSvr()
        {
            // The reply is a list of groups, and each group carries its own action list.
            List<JsClassification> actionList = ObjCfgManager.Instance.GetProtocol<object, List<JsClassification>>("/ruleEngine/actionlist", null);

            //因为要分组，所以转换一下数据格式
            this.CmdForServer = new ObservableCollection<JsAction>();
            if (actionList != null)
            {
                foreach (JsClassification group in actionList)
                {
                    if (group.actions != null)
                    {
                        foreach(JsAction action in group.actions)
                        {
                            // Copies the group name onto each action so the flat list can still be
                            // shown grouped, for example group "G" with actions a and b gives two
                            // entries whose classification is "G".
                            action.classification = group.classification;//展现的时候，是分组展现，所以要把临时保存下分组名称，重新给父对象赋值
                            this.CmdForServer.Add(action);
                        }
                    }
                }
            }
        }

        #region 属性
        public IEnumerable<LinkageCmd> CmdList
        {
            get
            {
                return this.Cmds.Values;
            }
        }

        /// <summary>
        /// 服务端支持的操作列表
        /// </summary>
        public ObservableCollection<DorreVo.jsObj.JsAction> CmdForServer { get; set; }
        /// <summary>
        /// Keys are command names; as a Dictionary it throws on a null key.
        /// </summary>
        private Dictionary<String, LinkageCmd> Cmds { get; set; }
        #endregion

        #region 公共方法
        /// <summary>
        /// 取得指定的命令对象
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public LinkageCmd GetCmd(string name)
        {
            lock (this.Cmds)
            {
                LinkageCmd cmd = null;
                // TryGetValue leaves cmd null when the name is absent, and that null is returned
                // to the caller.
                this.Cmds.TryGetValue(name, out cmd);
                return cmd;
            }
        }
        /// <summary>
        /// 注册命令实例
        /// </summary>
        /// <param name="cmd"></param>
        public void Register(LinkageCmd cmd)
        {
            lock (this.Cmds)
            {
                // A null command is ignored, while a second command under an existing name
                // replaces the first.
                if (cmd != null)
                {
                    this.Cmds[cmd.Name] = cmd;
                }
            }
        }

        public bool ExecuteCmd(MeteVM mete, string name, Target target, List<KeyValue> param)
        {
            // An unknown name makes the call return false instead of throwing.
            LinkageCmd cmd = this.GetCmd(name);
            if (cmd != null)
            {
                return cmd.Execute(mete);
            }

            return false;
        }
        #endregion
    }
}
