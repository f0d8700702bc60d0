/*
 * Stores arbitrary named values in a dictionary that dynamic member access reads and writes, so a
 * row of chart data can be built from column names at run time. Every write, whether a dynamic
 * assignment or a call to AddDynamic, goes through TrySetMember, which lower-cases the key and
 * raises PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.ComponentModel;

namespace IsFitDomain.Model
{
    /// <summary>
    /// 动态作图数据源
    /// </summary>
    public class DynamicObjectModel : DynamicObject, INotifyPropertyChanged
    {
        /// <summary>
        ///  动态属性值赋值通知
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private Dictionary<string, object> properties = new Dictionary<string, object>();
        public Dictionary<string, object> Properties
        {
            get { return properties; }
        }

        public DynamicObjectModel()
        {
          
        }

        /// <summary>
        /// 返回当前属性总数
        /// </summary>
        public int PropertyCount
        {
            get { return properties.Count; }
        }

        /// <summary>
        /// 赋值
        /// </summary>
        /// <param name="fieldName">列名</param>
        /// <param name="objValue">列值</param>
        public void AddDynamic(string fieldName, object objValue)
        {
            var memberBinder = new DynamicSetMemberBinder(fieldName, true);
            // Building a binder sends plain method calls down the same TrySetMember path. For
            // example, AddDynamic("Temp", 5) stores 5 under "temp" and raises PropertyChanged with
            // "Temp".
            TrySetMember(memberBinder, objValue);
        }


        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            // Keys are lower-cased on both write and read, so names that differ only in case share
            // one entry, and a later write replaces the earlier value.
            properties[binder.Name.ToLower()] = value;
            OnPropertyChanged(binder.Name);
            return true;
        }
      
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            string name = binder.Name.ToLower();
            // A missing name returns false, so a dynamic read of that name fails rather than
            // yielding null.
            return properties.TryGetValue(name, out result);
        }

        /// <summary>
        /// 动态赋值的时候触发该事件
        /// </summary>
        /// <param name="propertyName"></param>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class DynamicSetMemberBinder : SetMemberBinder
    {
        public DynamicSetMemberBinder(string name, bool ignoreCase)
            : base(name, ignoreCase)
        {
        }
        public override DynamicMetaObject FallbackSetMember(DynamicMetaObject target, DynamicMetaObject value, DynamicMetaObject errorSuggestion)
        {
            return base.FallbackSetMember(target, value);
        }
    }
}
