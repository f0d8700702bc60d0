/*
 * Base command tied to a filter-rule view model: it reports executable only when that view model
 * is non-null, and derived commands override Execute.
 */
using System;
using System.Windows;
using System.Windows.Input;
using FenroRen.Alarm.Model;
using FenroRen.Alarm.JsObj;
using FenroRen.Alarm.VM;
using FenroRen.Alarm;

namespace FenroRen.Alarm.VM
{
    class CmdBase : ICommand
    {
        protected JsAlarmFilterRuleVM _FilterRule;

        public CmdBase(JsAlarmFilterRuleVM FilterRule)
        {
            _FilterRule = FilterRule;
        }

        public bool CanExecute(object parameter)
        {
            return _FilterRule != null;
        }

        public event EventHandler CanExecuteChanged;

        public virtual void Execute(object parameter)
        {
            // With no rule set this returns early; otherwise the base body does nothing, so the
            // work lives in overrides.
            if (_FilterRule == null)
                return;
        }
    }
}
