/*
 * Serializable base class for bindable objects: it raises PropertyChanged on request and can flip
 * the ReadOnly attribute of a property at run time through reflection.
 */
using System;
using System.ComponentModel;

namespace IsFitDomain.Interface
{
    /// <summary>
    /// 绑定基类
    /// </summary>
    [Serializable]
    public class BindingOpt : INotifyPropertyChanged
    {
        /// <summary>
        /// NonSerialized on the event's backing field keeps subscribers, such as UI objects, out of
        /// binary serialization.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;//监听

        #region 绑定操作封装
        /// <summary>
        /// 通知更改
        /// </summary>
        /// <param name="name"></param>
        protected void DataChanged(string name)
        {
            // With no subscribers, the event is null and nothing is raised.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged.Invoke(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// 设置属性只读
        /// </summary>
        /// <param name="name">属性名称</param>
        /// <param name="isReadonly">强制只读</param>
        protected void SetPropertyReadOnlyValue(string name, bool isReadonly)
        {
            // Properties are looked up by name on the runtime type; an unknown name leaves
            // everything unchanged.
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(GetType())[name];
            if (descriptor == null)
            {
                return;
            }
            ReadOnlyAttribute attribute = descriptor.Attributes[typeof(ReadOnlyAttribute)] as ReadOnlyAttribute;
            // A property without [ReadOnly] yields the shared ReadOnlyAttribute.Default, which is
            // skipped so the change never alters a shared instance used by other properties.
            if (attribute != null && !ReferenceEquals(attribute, ReadOnlyAttribute.Default))
            {
                // ReadOnlyAttribute has no setter, so its private field is written directly; the
                // attribute instance is changed in place, and later reads through this descriptor
                // see the new value.
                System.Reflection.FieldInfo fieldInfo = attribute.GetType().GetField("isReadOnly", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                fieldInfo.SetValue(attribute, isReadonly);
            }
        }
        #endregion
    }
}
