/*
 * Base for combobox-backed parameters: subclasses override ItemsSource with the choices, and value
 * holds the selected item. An IHasIdName item is stored as its Id, a KeyValue as its value, and
 * anything else as its own ToString. ToString gives a longer name-and-id form for display in logs.
 * SetValueByDisplayValue reverses the stored form by finding the first ItemsSource item whose
 * DisplayValue equals the text. Clone gives a new instance of the same subclass holding the same
 * selected item.
 */
using FenroRen.Template.Model;
using GARNOVIA.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorreVo.Model.ParamType
{
    public class ParamCombobox : CanNotifyPropertyChanged, IToValue
    {
        public IToValue Clone()
        {
            // Needs a public parameterless constructor on the subclass. The clone gets the same
            // value reference, not a copy of the item.
            var newObj = Activator.CreateInstance(this.GetType()) as ParamCombobox;
            if (newObj != null)
            {
                newObj.value = value;
            }
            return newObj;
        }
        public virtual IEnumerable<object> ItemsSource
        {
            get
            {
                return null;
            }
        }

        object _value = null;
        public virtual object value
        {
            get
            {
                return _value;
            }
            set
            {
                // != on object compares references. A boxed number equal in value but in a
                // different box still counts as a change and notifies.
                if (_value != value)
                {
                    _value = value;
                    Notify("value");
                }
            }
        }

        /// <summary>
        /// Works on its argument, not this.value, so SetValueByDisplayValue can apply it to each
        /// candidate item.
        /// </summary>
        public virtual string DisplayValue(object value)
        {
            if (value != null)
            {
                if (value is IHasIdName)
                {
                    var idn_ = value as IHasIdName;
                    return idn_.Id;
                }
                else if (value is FenroRen.ObjM.JsObj.KeyValue)
                {
                    var idn_ = value as FenroRen.ObjM.JsObj.KeyValue;
                    return idn_.value;
                }
                return value.ToString();
            }
            return null;
        }
        public virtual string ToValue()
        {
            if (value != null)
            {
                if (value is IHasIdName)
                {
                    var idn_ = value as IHasIdName;
                    return idn_.Id;
                }
                else if (value is FenroRen.ObjM.JsObj.KeyValue)
                {
                    var idn_ = value as FenroRen.ObjM.JsObj.KeyValue;
                    return idn_.value;
                }
                return value.ToString();
            }
            return null;
        }
        public override string ToString()
        {
            if (value != null)
            {
                if (value is IHasIdName)
                {
                    var idn_ = value as IHasIdName;
                    return "(name:" + idn_.Name + ",Id:" + idn_.Id + ")";
                }
                else if (value is FenroRen.ObjM.JsObj.KeyValue)
                {
                    var idn_ = value as FenroRen.ObjM.JsObj.KeyValue;
                    return "(name:" + idn_.name + ",value:" + idn_.value + ")";
                }
                return value.ToString();
            }
            return null;
        }
        public void SetValueByDisplayValue(string displayValue)
        {
            if (string.IsNullOrWhiteSpace(displayValue))
            {
                // Blank or whitespace-only text clears the selection.
                this.value = null;
            }
            else
            {
                if (ItemsSource != null)
                {
                    var match = ItemsSource.FirstOrDefault(x => DisplayValue(x) == displayValue);
                    // With no match, or a null ItemsSource, the current value is kept. Example: on
                    // a DOParam, "2" selects the third item, while "7" changes nothing.
                    if (match != null)
                    {
                        this.value = match;
                    }
                }
            }
        }
    }
}
