/*
 * Combines child conditions into one result by checking each child against the same mete. With a
 * logic expression set, every $name$ token is replaced by the child's True or False, and the
 * Expression class computes the rewritten text. Children are walked while the current list object
 * is locked. Assigning Conditions swaps in another list, which is then the one locked.
 */
using FenroRen.ObjM.VM;
using System;
using System.Collections.Generic;

namespace DorreVo.Model
{
    /// <summary>
    /// Conditions保存原来的条件
    /// </summary>
    public class ComponetCondition : LinkageCondition
    {
        private String _LogicExpression;
        private List<LinkageCondition> _Condtions = new List<LinkageCondition>();
        public ComponetCondition() : base("ComponetCondition")
        {
        }
        public List<LinkageCondition> Conditions
        {
            get { return _Condtions; }
            set { _Condtions = value; }
        }
        public String logicExpression
        {
            get { return _LogicExpression; }
            set { _LogicExpression = value; }
        }
        /// <summary>
        /// Each sub-condition's result replaces its $name$ token in the expression. Without an
        /// expression the loop stops at the first false; otherwise the expression decides.
        /// </summary>
        public override bool CheckImp(MeteVM mete)
        {
            String thisexp_ = _LogicExpression;
            lock (_Condtions)
            {
                foreach (var v in _Condtions)
                {
                    var rt_ = v.CheckImp(mete);
                    if (thisexp_ != null)
                    {
                        // Example: "$A$ && $B$" with A true and B false becomes "True && False",
                        // because bool.ToString gives those words.
                        thisexp_ = thisexp_.Replace("$" + v.name + "$", rt_.ToString());
                    }
                    // Only without an expression does a false child end the check early. With an
                    // expression, every child is still run.
                    if (rt_ == false && thisexp_ == null)
                    {
                        return false;
                    }
                }
            }
            try
            {
                var exepress = new Expression(thisexp_);
                return exepress.Compute();
            }
            catch (Exception ex)
            {
                // Any parse or compute error is logged and counts as false.
                TelsaFen.Common.LogHelper.Exception(this, ex);
                return false;
            }
        }

        public override void SetConditon(Object obj)
        {
            //do nothing
        }
        public void AddCondition(LinkageCondition condition)
        {
            _Condtions.Add(condition);
        }
    }
}
