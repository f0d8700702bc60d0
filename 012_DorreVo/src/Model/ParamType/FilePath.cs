/*
 * File path parameter: value notifies on set, ToValue gives its string form or null, and Clone
 * copies value into a fresh instance of the runtime type.
 */
using GARNOVIA.Common;
using System;

namespace DorreVo.Model.ParamType
{
    public class FilePath: CanNotifyPropertyChanged, IToValue
    {
        public virtual Object value { get { return _value; } set { _value = value; Notify("value"); } }
        private Object _value = null;

        public string ToValue()
        {
            if (_value == null)
                return null;
            return _value.ToString();
        }

        public IToValue Clone()
        {
            // CreateInstance needs a public parameterless constructor on the runtime type,
            // otherwise it throws.
            var newObj = Activator.CreateInstance(this.GetType()) as FilePath;
            if (newObj != null)
                newObj.value = this.value;
            return newObj;
        }

        public void SetValueByDisplayValue(string displayName)
        {
            // Sets the field without Notify, so bound views are not told of the change.
            this._value = displayName;
        }

    }
}
