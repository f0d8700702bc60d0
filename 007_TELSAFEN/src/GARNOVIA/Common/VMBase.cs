/*
 * Provides view-model plumbing over plain model objects. VMBase is a DynamicObject that resolves
 * dynamic member reads and writes by reflection on a wrapped object, or forwards them to an
 * ObjByTemplate or a nested DynamicObject. After a reflective write it raises PropertyChanged.
 * VMInherit puts a second object underneath, so values the wrapped object lacks fall back to it.
 * CollectionAutoKeepStep and CollectionVMBase are observable collections that copy each insert,
 * remove, move, replace and clear onto an underlying IList. An IsReading flag stops that copying
 * while they fill themselves from the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Dynamic;
using System.Linq.Expressions;
using System.Reflection;
using Xceed.Wpf.Toolkit;
using TelsaFen.Common;
namespace GARNOVIA.Common
{
    /// <summary>
    /// 把model转换为VMBase,需要树状结构的传参为VMBase,View和Model交互。另一方案是可以考虑DynamicObject.
    /// </summary>
    /// 
#pragma warning disable 0469
    public class VMBase : DynamicObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Create a new VMBase object that wraps the supplied object. All work is carried out against 
        /// the suppied object.
        /// The supplied object should support INotifyPropertyChanged.
        /// </summary>
        /// <param name="wrapped"></param>

        public VMBase(object wrapped)
        {
            // Stored as given; every property lookup and write below runs against this object.
            WrapppedObject = wrapped;

        }

        /// <summary>
        /// Get/Set the wrapped object.
        /// </summary>
        public object WrapppedObject { get; set; }

        /// <summary>
        /// Binder of the most recent TrySetMember call, reused by SetValueByName when the owner is
        /// itself a DynamicObject, whose TrySetMember needs a binder rather than a name.
        /// </summary>
        SetMemberBinder _binder;
        /// <summary>
        /// binder对于直接可以把数据结构中的类型作为dynamic类型传入的情况不需要使用，
        /// 但若是像xml那种没有类型的情况得传入相应的绑定方式
        /// </summary>
        /// <param name="binder"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            // Returning false tells the runtime binder that the dynamic assignment failed.
            if (WrapppedObject == null)
            {
                return false;
            }
            var propertyName = binder.Name;
            // Saved before the write so a nested DynamicObject owner receives the same binder.
            _binder = binder;
            return TrySetPropertyByName(propertyName, value);
        }
        /// <summary>
        /// Overridable write-by-name hook; VMInherit overrides it to compare against its inherited
        /// object.
        /// </summary>
        public virtual bool TrySetPropertyByName(string propertyName, object value)
        {
            return SetValueByName(WrapppedObject, propertyName, value);
        }

        public bool SetValueByName(object owner, string propertyName, object value)
        {
            // On this path propertyName is not used; the saved binder's own name decides which
            // member is set.
            if (owner is DynamicObject)
            {
                var dynObj = owner as DynamicObject;
                return dynObj.TrySetMember(_binder, value);
            }
            // Only a public instance property with exactly this name is written; a missing or
            // read-only property returns false without any notification.
            PropertyInfo objProp = owner.GetType().GetProperty(propertyName);
            if (objProp == null)
                return false;
            if (!objProp.CanWrite) return false;
            var oldValue = objProp.GetValue(owner, null);
            // The write is skipped only when the new value is the very same instance as the
            // current one and also equal to it; a separately boxed equal value type, such as a new
            // boxed 5 over a stored 5, is a different instance and is written.
            if (oldValue != null && oldValue == value && oldValue.Equals(value))
                return false;
            // PropertyChanged is raised on this VMBase, with the property name, not on the wrapped
            // object.
            ReflexHelper.SetValue(objProp, owner, value);
            Notify(propertyName);
            return true;
        }

        /// <summary>
        /// Dynamic member reads go through TryGetPropertyByName, so derived types change read
        /// behaviour by overriding that method alone.
        /// </summary>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            var propertyName = binder.Name;

            result = null;
            var oldr = result;
            return TryGetPropertyByName(propertyName, out result);
        }
       
        #region InotifyPropChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with this instance as sender; nothing happens when no handler is
        /// attached.
        /// </summary>
        public virtual void Notify(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(
                    this,
                    new PropertyChangedEventArgs(propName));
            }
            
        }
        #endregion
        public virtual bool TryGetPropertyByName(string propertyName, out object result)
        {
            // An ObjByTemplate performs the lookup itself; any other object is read by reflection.
            if (WrapppedObject is ObjByTemplate)
            {
                var objConvert = WrapppedObject as ObjByTemplate;
                return objConvert.TryGetPropertyByName(propertyName, out result);
            }
            return FindPropertyValue(propertyName, out result, WrapppedObject);
        }

        /// <summary>
        /// Writes a public instance property by name through reflection; returns false for a null
        /// target or a missing or read-only property, and raises no notification.
        /// </summary>
        public static bool SetPropertyValue(string propertyName, object value, object target)
        {
            if (target == null) return false;
            PropertyInfo objProp = target.GetType().GetProperty(propertyName);
            if (objProp == null || !objProp.CanWrite)
                return false;
            objProp.SetValue(target, value, null);
            return true;
        }
        /// <summary>
        /// Reads a public instance property by name; true means the property exists and was read,
        /// even when its value is null, and false leaves result null.
        /// </summary>
        public static bool FindPropertyValue(string propertyName, out object result, object target)
        {
            result = null;
            if (target == null) return false;
            PropertyInfo objProp = target.GetType().GetProperty(propertyName);
            if (objProp == null || !objProp.CanRead)
                return false;
            result = objProp.GetValue(target, null);
            return true;
        }
        #region 数据库动作接口
        /// <summary>
        /// The default database hooks all return false, so a derived view model that does not
        /// override one reports the action as not performed.
        /// </summary>
        public virtual bool Add()
        {
            return false;
        }
        public virtual bool Add(object obj) { return false; }
        public virtual bool Delete()
        {
            return false;
        }
        public virtual bool Delete(Object obj)
        {
            return false;
        }
        public virtual bool Save()
        {
            return false;
        }
        public virtual bool Save(Object obj)
        {
            return false;
        }

        #endregion


    }
    /// <summary>
    /// 用来包装数据模型，一个数据模型调用公共Vm来处理
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class VMObjBase<T> : VMBase
        where T : class
    {
        /// <summary>
        /// Backing field for Current; the setter notifies on every assignment, including one that
        /// assigns the same object again.
        /// </summary>
        T current;
        /// <summary>
        /// Set to the constructor argument, the same object VMBase wraps, but it can later be
        /// reassigned independently of WrapppedObject.
        /// </summary>
        public T Model { get; set; }
        /// <summary>
        /// 当前操作对象
        /// </summary>
        public T Current
        {
            get { return current; }
            set
            {
                current = value;
                Notify("Current");
            }
        }
        /// <summary>
        /// 数据列表
        /// </summary>
        public ObservableCollection<T> DataSource { get; set; }
        /// <summary>
        /// 构造函数，可以在外部初始化数据
        /// </summary>
        /// <param name="obj"></param>
        public VMObjBase(T obj)
            : base(obj)
        {
            // Starts empty; this class never fills it.
            DataSource = new ObservableCollection<T>();
            Model = obj;
        }
    }
    /// <summary>
    /// 把 vmbase包装到一个类中
    /// </summary>
    public class VMInherit : VMBase
    {
        /// <summary>
        /// Fallback object whose property values are used where the wrapped object yields null.
        /// </summary>
        public Object InheritedObj;
        public VMInherit(Object wrapped, Object inherited)
            : base(wrapped)
        {
            this.InheritedObj = inherited;
        }

        /// <summary>
        /// Reads from the wrapped object first and falls back to InheritedObj whenever the result
        /// is null, whether the property is missing or holds null; for example, with wrapped Port
        /// null and inherited Port 80 the result is 80, while wrapped Port 8080 gives 8080 and
        /// true.
        /// </summary>
        public override bool TryGetPropertyByName(string propertyName, out object result)
        {
            bool gtRet = true;
            if (WrapppedObject == null)
            {
                result = null;
            }
            else
            {
                gtRet = FindPropertyValue(propertyName, out result, WrapppedObject);
            }
            if (result == null)
            {
                return FindPropertyValue(propertyName, out result, InheritedObj);
            }
            return true;
        }

        public override bool TrySetPropertyByName(string propertyName, object value)
        {
            object oldValue = null;
            // A value equal to the inherited one is stored as null on the wrapped object, so the
            // wrapped object holds only overrides; for example, with inherited Port 80, writing 80
            // leaves the wrapped Port null and later reads return 80 through the fallback.
            if (FindPropertyValue(propertyName, out oldValue, this.InheritedObj) && oldValue != null)
            {
                if (oldValue.Equals(value))
                {
                    base.TrySetPropertyByName(propertyName, null);
                    // Returns true even if the null write itself reported false.
                    return true;
                }
            }

            // Any other value, or a case with no readable non-null inherited value, is written to
            // the wrapped object unchanged.
            return base.TrySetPropertyByName(propertyName, value);
        }

    }
    /// <summary>
    /// 具有自动保存功能的集合 （Old: source被改变的时候同时改变Collcetion中的数据，collection中的Add,Del,set 的时候同时把数据存储到Source中
    /// now: source数据变化，把数据转到collcetion中; mvvm中数据更新，把数据存好)
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class CollectionAutoKeepStep<T> : ObservableCollection<T> where T : class
    {
        /// <summary>
        /// True while the constructor fills the collection, so the overridden item methods skip
        /// writing back to Source.
        /// </summary>
        bool IsReading;
        public IList Source { get; set; }
        /// <summary>
        /// 包装函数
        /// </summary>
        public delegate T CreateItem(object item);
        /// <summary>
        /// 包装回去
        /// </summary>
        public delegate object GetWrapped(T item);
        /// <summary>
        /// Turns a collection item back into the object stored in Source; when null, items are
        /// stored in Source as they are.
        /// </summary>
        GetWrapped _funGet=null;
        /// <summary>
        /// 构造
        /// </summary>
        public CollectionAutoKeepStep(IList source, CreateItem createFun, GetWrapped funGet)
        {
            // Each source element is converted with createFun, or cast to T when createFun is
            // null; an element that is not a T is added as null.
            IsReading = true;
            this.Source = source;
            foreach (var item in source)
            {
                T itemData = null;
                if (createFun != null)
                {
                    itemData = createFun(item);
                }
                else
                {
                    itemData = item as T;
                }
                this.Add(itemData);
            }
            // Assigned after the fill loop, which never needs it because IsReading blocks every
            // write to Source.
            _funGet = funGet;
            IsReading = false;
        }

        protected override void ClearItems()
        {
            // Once construction has finished, clearing the collection clears Source as well.
            base.ClearItems();

            if (IsReading)
            {
                return;
            }
            Source.Clear();
        }

        /// <summary>
        /// Inserts at the same index in Source, converted by _funGet when set; a null item goes
        /// into this collection but not into Source.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);

            if (IsReading)
            {
                return;
            }

            if (Source != null)
            {
                if(item!=null)
                {
                    if(_funGet!=null)
                    {
                        Source.Insert(index, _funGet(item));
                    }
                    else
                    {
                        Source.Insert(index, item);
                    }


                }
            }
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            base.MoveItem(oldIndex, newIndex);
            if (IsReading)
            {
                return;
            }
            if (Source != null)
            {
                // Shifts the source entry the same way ObservableCollection shifts its items.
                var temp = Source[oldIndex];
                Source.RemoveAt(oldIndex);
                Source.Insert(newIndex, temp);
            }
        }

        /// <summary>
        /// Removes the Source element at the same index, relying on both lists holding their
        /// elements in the same order.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            if (IsReading)
            {
                return;
            }

            if (Source != null)
            {
                Source.RemoveAt(index);
            }
        }

        /// <summary>
        /// Replaces the Source element at the same index; a null item replaces only this
        /// collection's own entry.
        /// </summary>
        protected override void SetItem(int index, T item)
        {
            base.SetItem(index, item);

            if (IsReading)
            {
                return;
            }

            if (Source != null)
            {
                if(item!=null)  
                {
                    if (_funGet != null)
                    {
                        Source[index] = _funGet(item);
                    }
                    else
                    {
                        Source[index] = item;
                    }
                }
               
            }

        }
    }
    /// <summary>
    /// Cllection Change by Keep Wrapp Object request the Data not Only MVVM
    /// this class also can be set a setted list to Keep(After write)
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class CollectionVMBase<T> : ObservableCollection<T> where T : VMBase
    {
        /// <summary>
        /// Stops writes to WrappedList while the collection is being rebuilt from it.
        /// </summary>
        bool IsReading;
        /// <summary>
        /// Gets an IEnumerable of the objects wrapped by the list of VMBase's
        /// </summary>
        public IList WrappedList
        {
            get { return _WrappedList; }
            // Assigning a different list instance rebuilds the whole collection from it; assigning
            // the same instance does nothing.
            protected set
            {
                if (_WrappedList != value)
                {
                    _WrappedList = value;
                    InsertDataToCollection();
                }
            }
        }
        IList _WrappedList = null;

        /// <summary>
        /// Builds one T per element of list at once, through the WrappedList setter.
        /// </summary>
        public CollectionVMBase(IList list)
            : base()
        {
            WrappedList = list;
        }
        public CollectionVMBase()
        {
        }
        /// <summary>
        /// Works like the list constructor but creates each view model as TSET, which needs a
        /// public constructor taking the element; an instance that is not a T is added as null. The
        /// field is set directly so the setter does not rebuild the collection as plain T.
        /// </summary>
        public void InitByType<TSET>(IList list)
        {
            IsReading = true;
            this.ClearItems();
            if (list != null)
            {
                foreach (var curObj in list)
                {
                    var objData = new object[] { curObj };
                    object newObj = Activator.CreateInstance(typeof(TSET), objData);
                    T vmObj = newObj as T;
                    this.Add(vmObj);
                }
            }
            _WrappedList = list;
            IsReading = false;
        }
        /// <summary>
        /// Clears and refills the collection with one T per wrapped element, created through
        /// Activator with the element as the only constructor argument, so T needs a matching
        /// public constructor or CreateInstance throws.
        /// </summary>
        private void InsertDataToCollection()
        {
            IsReading = true;
            // With IsReading set, ClearItems empties only this collection and not the wrapped list
            // it is about to read.
            this.ClearItems();
            if (_WrappedList == null)
            {
                return;
            }
            foreach (var curObj in WrappedList)
            {
                var objData = new object[] { curObj };
                object newObj = Activator.CreateInstance(typeof(T), objData);
                T vmObj = newObj as T;
                this.Add(vmObj);
            }
            IsReading = false;
        }

        /// <summary>
        /// 把数据写入相同类型的list中： 一般用于mvvm中把数据回传
        /// </summary>
        /// <param name="wrpList"></param>
        public void KeepStep(IList wrpList)
        {
            // Assigning the field directly keeps the current view models, which are then written
            // into the list.
            _WrappedList = wrpList;
            // The target list is emptied and refilled with the wrapped object of each view model,
            // in collection order.
            if (WrappedList != null)
            {
                WrappedList.Clear();
                foreach (T item in this)
                {
                    WrappedList.Add(item.WrapppedObject);
                }
            }
        }
        /// <summary>
        /// 把数据放入到当前vm中： 一般用于把List中的数据添加到vm中
        /// </summary>
        public void KeepStepToMV()
        {
            if (WrappedList != null)
            {
                // IsReading stops Clear from emptying WrappedList before it is read;
                // InsertDataToCollection then rebuilds the view models from it.
                IsReading = true;
                this.Clear();
                InsertDataToCollection();
                IsReading = false;
            }
        }
        #region Collection Iteral func
        protected override void ClearItems()
        {
            // Outside a rebuild, clearing the collection also clears WrappedList.
            base.ClearItems();
            if (IsReading)
            {
                return;
            }
            if (WrappedList != null)
            {
                WrappedList.Clear();
            }
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);

            if (IsReading)
            {
                return;
            }

            if (WrappedList != null)
            {
                // Stores the item's wrapped object, not the view model, at the same index; the
                // item must not be null, since its WrapppedObject is read.
                WrappedList.Insert(index, item.WrapppedObject);
            }
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            base.MoveItem(oldIndex, newIndex);
            if (IsReading)
            {
                return;
            }
            if (WrappedList != null)
            {
                // Same shift as the other collection, matching ObservableCollection's move.
                var temp = WrappedList[oldIndex];
                WrappedList.RemoveAt(oldIndex);
                WrappedList.Insert(newIndex, temp);
            }
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            if (IsReading)
            {
                return;
            }

            if (WrappedList != null)
            {
                // Removes the wrapped element at the same index as the removed view model.
                WrappedList.RemoveAt(index);
            }
        }

        protected override void SetItem(int index, T item)
        {
            base.SetItem(index, item);

            if (IsReading)
            {
                return;
            }

            if (WrappedList != null)
            {
                // Replaces the wrapped element at the index with the new view model's wrapped
                // object.
                WrappedList[index] = item.WrapppedObject;
            }

        }
        #endregion
    }
#pragma warning restore 0469
}
