/*
 * Ties a condition to a list of commands: Register hands the linkage to the condition's target,
 * and Check tests the condition against a MeteVM and runs the commands when it holds. IsRunning
 * makes Register and UnRegister act once per state change. Free disposes the commands, and
 * ToXML/FromXML round-trip the linkage through XMLConvert.
 */
#region using

using FenroRen;
using FenroRen.ObjM.VM;
using GARNOVIA.Common;
using System.Collections.Generic;


#endregion

namespace DorreVo.Model
{
    /// <summary>
    /// 联动
    /// </summary>
    public class Linkage : ILinkage
    {
        #region 属性

        /// <summary>
        /// 用于显示的名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 优先级
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// 编号
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 条件
        /// </summary>
        public LinkageCondition Condition { get; set; }

        /// <summary>
        /// 状态变化指令
        /// </summary>
        public List<LinkageCmd> Cmds { get; set; }

        /// <summary>
        /// 注册联动
        /// </summary>
        public void Register()
        {
            if (this.IsRunning == true)
            {
                return;
            }
            // With no condition or no target, the linkage is still marked running, so a later
            // UnRegister just clears the flag.
            if (this.Condition != null && this.Condition.ConditionTarget!=null)
            {
                this.Condition.ConditionTarget.Register(this);
            }
            this.IsRunning = true;
        }

        public void UnRegister()
        {
            if (this.IsRunning == false)
            {
                return;
            }
            if (this.Condition != null && this.Condition.ConditionTarget != null)
            {
                // Unlike Register, this call passes no linkage to the target.
                this.Condition.ConditionTarget.UnRegister();
            }
            this.IsRunning = false;
        }

        /// <summary>
        /// 释放占用的资源
        /// </summary>
        public void Free()
        {
            // Each command is disposed but stays in Cmds.
            foreach (var cmd in this.Cmds)
            {
                cmd.Dispose();
            }
        }


        /// <summary>
        /// 是否运行
        /// </summary>
        public bool IsRunning { get; set; }

        #endregion


        public Linkage(string id)
        {
            this.Id = id;
            // Cmds starts empty, so ExcecuteCmd and Free do nothing until commands are added.
            this.Cmds = new List<LinkageCmd>();
        }

        #region 方法

        /// <summary>
        /// 转换为XML
        /// </summary>
        public string ToXML()
        {
            return XMLConvert.ToXML(this);
        }

        public static Linkage FromXML(string xml)
        {
            return XMLConvert.FromXML<Linkage>(xml);
        }

        /// <summary>
        /// 执行联动
        /// </summary>
        public void ExcecuteCmd(MeteVM mete)
        {
            // Commands run in list order against the same MeteVM.
            foreach (var cmd in this.Cmds)
            {
                cmd.Execute(mete);
            }
        }

        public bool Check(MeteVM mete)
        {
            if (this.Condition != null)
            {
                // A null Condition or a false CheckImp result means no command runs.
                if (this.Condition.CheckImp(mete) == true)
                {
                    this.ExcecuteCmd(mete);
                }
            }
            return false;
        }
        #endregion
    }
}
