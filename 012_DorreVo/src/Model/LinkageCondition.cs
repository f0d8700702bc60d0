/*
 * Base for linkage conditions: each subclass gets a name, which composite expressions refer to as
 * $name$, and decides in CheckImp whether a changed point satisfies it.
 */
using FenroRen.ObjM.VM;

namespace DorreVo.Model
{
    /// <summary>
    /// 联动条件：测点变化时检查是否满足；ConditionTarget 是联动注册的位置
    /// </summary>
    public abstract class LinkageCondition
    {
        protected LinkageCondition(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// 条件名称，组合条件的表达式以 $name$ 引用
        /// </summary>
        public string name { get; set; }

        public Target ConditionTarget { get; set; }

        public abstract bool CheckImp(MeteVM mete);

        public abstract void SetConditon(object obj);
    }
}
