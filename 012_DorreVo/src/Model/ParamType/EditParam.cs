/*
 * Free-text parameter holding one value that raises a change notification when set and turns into
 * a string, or null, through ToValue.
 */
using GARNOVIA.Common;
using System;

namespace DorreVo.Model.ParamType
{
    public class EditParam : CanNotifyPropertyChanged, IToValue
    {
        public virtual Object value { get { return _value; } set { _value = value; Notify("value"); } }
        private Object _value = null;

        public IToValue Clone()
        {
            // Uses the runtime type so subclasses such as NumEditParam clone as themselves; only
            // value is copied, other properties come from the new instance's constructor.
            var newObj = Activator.CreateInstance(this.GetType()) as EditParam;
            if (newObj != null)
                newObj.value = this.value;
            return newObj;
        }

        public void SetValueByDisplayValue(string displayName)
        {
            // Writes the field directly, so unlike the value setter no change notification is
            // raised.
            this._value = displayName;
        }

        public string ToValue()
        {
            if (_value == null)
                return null;
            return _value.ToString();
        }
    }
}
