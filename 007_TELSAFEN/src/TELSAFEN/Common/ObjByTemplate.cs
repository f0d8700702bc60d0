/*
 * A dynamic object whose members read through to a template object but whose writes land in its
 * own name-value map, with change notification for data binding. Reads check the map first and
 * fall back to the template through VMBase, so a written value hides the template's value under
 * the same name. Writes never change the template; they only compare against the current value to
 * decide whether to raise PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Dynamic;
using GARNOVIA.Common;

namespace TelsaFen.Common
{
    /// <summary>
    /// 标记一个对象是DynamicObject的实例
    /// </summary>
    public class ObjByTemplate : DynamicObject, INotifyPropertyChanged
    {
        /// <summary>
        /// 模型，所有属性来源于这个模型的属性对应
        /// </summary>
        protected object _Template = null;

        /// <summary>
        /// 算上模型对应的名字和属性，总共有的属性名和值的映射
        /// </summary>
        protected Dictionary<string, object> mapValues = new Dictionary<string, object>();

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="template">模型对象</param>
        public ObjByTemplate(object template)
        {
            this._Template = template;
        }

        /// <summary>
        /// 属性成员取值的函数应用重载：例如对于一个继承DynamicObject对象dynamic_entity，进行dynamic_entity.Name操作，
        /// 使用下面的方法还可以得到：class Custom{public string Name;}下的值
        /// </summary>
        /// <param name="binder">Binder信息</param>
        /// <param name="result">对象值</param>
        /// <returns></returns>
        public override bool TryGetMember(
          GetMemberBinder binder, out object result)
        {
            string name = binder.Name;
            result = null;
            // A false result makes the dynamic binder throw for an unknown member.
            return TryGetPropertyByName(name, out result);
        }

        /// <summary>
        /// 属性成员赋值的函数应用重载：例如对于一个继承DynamicObject对象dynamic_entity，进行dynamic_entity.Name = value；操作，
        /// 使用下面的方法还可以设置：class Custom{public string Name;}下的值，
        /// 并触发属性变化通知
        /// </summary>
        /// <param name="binder">Binder信息</param>
        /// <param name="value">对象值</param>
        /// <returns></returns>
        public override bool TrySetMember(
            SetMemberBinder binder, object value)
        {
            string name = binder.Name;
            // TrySetPropertyByName always returns true, so dynamic assignment never fails, even
            // for names the template lacks.
            return TrySetPropertyByName(name, value);
        }

        /// <summary>
        /// 属性成员变化通知函数，实现INotifyPropertyChanged时必须实现
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 触发属性变化通知IsFit_Entities，实现INotifyPropertyChanged时必须实现时，应用函数触发属性变化
        /// </summary>
        /// <param name="propName">实体属性名称</param>
        public void Notify(string propName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }


        /// <summary>
        /// 根据属性值名称，获得_Template下的指定属性名称与值，也可以由mapValues得到
        /// </summary>
        /// <param name="propertyName">属性名称</param>
        /// <param name="result">属性结果</param>
        /// <returns></returns>
        public virtual bool TryGetPropertyByName(string propertyName, out object result)
        {
            if (mapValues.TryGetValue(propertyName, out result))
            {
                return true;
            }
            else
            {
                bool bfind = false;
                // VMBase templates answer through their own lookup; any other object goes through
                // VMBase.FindPropertyValue.
                if (this._Template is VMBase)
                {
                    VMBase vm = this._Template as VMBase;
                    bfind = vm.TryGetPropertyByName(propertyName, out result);
                }
                else
                {
                    bfind = VMBase.FindPropertyValue(propertyName, out result, _Template);
                }
                return bfind;
            }
        }

        /// <summary>
        /// 设置属性值，也可以只是赋值给mapValues
        /// </summary>
        /// <param name="propertyName">属性名称</param>
        /// <param name="value">属性值</param>
        /// <returns></returns>
        public virtual bool TrySetPropertyByName(string propertyName, object value)
        {
            object result = null;
            bool bfind = true;
            if (this._Template is VMBase)
            {
                VMBase vm = this._Template as VMBase;
                bfind = vm.TryGetPropertyByName(propertyName, out result);
            }
            else
            {
                bfind = VMBase.FindPropertyValue(propertyName, out result, _Template);
            }

            // The current value is the template's, replaced by the map's when one has been stored;
            // an equal new value returns without notifying. E.g. template Name is "A": setting "A"
            // raises nothing, setting "B" stores it and raises PropertyChanged, and later reads
            // give "B" while the template still holds "A".
            if (bfind && result != null)
            {
                if (mapValues.ContainsKey(propertyName))
                {
                    result = mapValues[propertyName];
                }
                if (!object.Equals(result, value))
                {
                    mapValues[propertyName] = value;
                    Notify(propertyName);
                    return true;
                }
                else
                    return true;
            }
            else
            {
                // When the template lacks the name or its value is null, the value is stored and
                // notified unconditionally, so repeating the same value raises PropertyChanged
                // each time.
                mapValues[propertyName] = value;
                Notify(propertyName);
                return true;
            }
        }
    }
}
