/*
 * Keeps an ObservableCollection that mirrors a BASE_MANAGER's Items for binding, while the manager
 * does the loading and saving. InitDB must run first: it creates the manager if needed, loads from
 * path, and builds or refills DataSource. Delete removes an item from both the collection and the
 * manager. Add and Save write only through the manager, so a new item shows up in DataSource only
 * after the next InitDB or Reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenroRen.Template.Model;
using System.Collections.ObjectModel;
using GARNOVIA.Common;

namespace FenroRen.ManagerBase
{
    public abstract class DBOperateBase<MODEL_OBJ, BASE_MANAGER> : CanNotifyPropertyChanged
        where MODEL_OBJ : class, IHasIdName, new()
        where BASE_MANAGER : ModelManagerBase<MODEL_OBJ>, new()
    {

        private ObservableCollection<MODEL_OBJ> dataSource = null;
        protected BASE_MANAGER baseManager;
        public ObservableCollection<MODEL_OBJ> DataSource
        {
            get { return dataSource; }
        }
        /// <summary>
        /// On later calls the existing collection object is kept and refilled, so views bound to
        /// DataSource stay attached. The refill passes each item through CreateNewInstance, which
        /// an override may change, while the first fill adds Items directly.
        /// </summary>
        protected virtual void InitDB(String path = "")
        {
            if (baseManager == null)
            {
                baseManager = new BASE_MANAGER();
            }
            baseManager.InitDB(path);

            if (dataSource == null)
            {
                dataSource = CreateCollection(baseManager.Items);
            }
            else
            {
                dataSource.Clear();
                foreach (MODEL_OBJ theItem in baseManager.Items)
                {
                    dataSource.Add(CreateNewInstance(theItem));
                }
            }

        }

        private ObservableCollection<T> CreateCollection<T>(IList<T> lst)
        {
            ObservableCollection<T> theResult = new ObservableCollection<T>();
            foreach (T theVal in lst)
            {
                theResult.Add(theVal);
            }
            return theResult;
        }
        /// <summary>
        /// 添加业务，默认为guid, 可根据情况在子类重写
        /// </summary>
        /// <returns></returns>
        protected virtual String CreateId()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Returns objModel itself when it is not null. Only a null gets a new object, with an Id
        /// from CreateId.
        /// </summary>
        protected virtual MODEL_OBJ CreateNewInstance(MODEL_OBJ objModel)
        {
            if (objModel != null) return objModel;
            MODEL_OBJ theResult = new MODEL_OBJ();
            theResult.Id = CreateId();
            return theResult;
        }

        public virtual void Delete(MODEL_OBJ obj)
        {
            if (DataSource.Contains(obj))
            {
                DataSource.Remove(obj);
            }
            // The manager delete runs even when obj was not in DataSource.
            baseManager.Delete(obj);
        }
        public virtual void Add(MODEL_OBJ obj)
        {
            if (obj == null) return;
            Save(obj);
        }
        public virtual void Save(MODEL_OBJ obj, bool bCheck = false)
        {
            if (obj == null)
            {
                return;
            }
           
            baseManager.Save(obj, bCheck);

        }
        
        public virtual void Save(List<MODEL_OBJ> lstObj)
        {
            baseManager.Save(lstObj, false);
        }


        /// <summary>
        /// DataSource is cleared and refilled here, so bindings to it see the reload, as in InitDB.
        /// </summary>
        public virtual void Reload()
        {
            baseManager.InitDB("");
            dataSource.Clear();
            foreach (MODEL_OBJ theItem in baseManager.Items)
            {
                dataSource.Add(theItem);
            }
        }

        public virtual void SaveAll()
        {
            foreach (MODEL_OBJ obj in DataSource)
            {
                Save(obj);
            }
        }
    }
}
