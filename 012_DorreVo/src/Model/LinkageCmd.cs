/*
 * Defines the base for linkage commands, which subclasses run against either a MeteVM or an
 * ObjMonitoredVM. The base holds the name, display text, classification, parameter lists and a
 * checked flag. ActionJs packs that state into a JsAction, and the Clone overloads write incoming
 * parameters, and the checked flag, back into the same object.
 */
using FenroRen;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.VM;
using DorreVo.jsObj;
using ICSharpCode.Core;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DorreVo.Model
{
    /// <summary>
    /// Lets XmlSerializer write and read EmptyCmd instances wherever a LinkageCmd is declared.
    /// </summary>
    [System.Xml.Serialization.XmlInclude(typeof(EmptyCmd))]
    public abstract class LinkageCmd : IDisposable
    {
        public abstract bool Execute(MeteVM mete);
        public abstract bool Execute(ObjMonitoredVM objvm);

        private string classification = null;
        public string Classification
        {
            get { return classification; }
            set { classification = value; }
        }

        private List<jsObj.JsParam> paramHeaderList;
        public List<jsObj.JsParam> ParamHeaderList
        {
            get { return paramHeaderList; }
            set { paramHeaderList = value; }
        }

        public JsAction ActionJs
        {
            get
            {
                // Builds a fresh JsAction from the current property values on every read.
                return new JsAction()
                {
                    name = Name
                    ,
                    IsChecked = ischeked
                    ,
                    discribe = DisplayName
                    ,
                    classification = Classification
                    ,
                    paramList = Params
                    ,
                    childParams = ParamHeaderList
                };
            }
        }
        public ACTION_POSITION Position
        {
            get
            {
                // Every command reports CLIENT, and subclasses cannot change it because the
                // property is not virtual.
                return ACTION_POSITION.CLIENT;
            }
        }

        private string displayName;
        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        private string name;
        public string Name { get { return name; } set { name = value; } }

        private List<KeyValue> paramDescription;
        public List<KeyValue> ParamDescription
        {
            get { return paramDescription; }
            set { paramDescription = value; }
        }

        private List<KeyValue> paramValues;
        public List<KeyValue> Params { get { return paramValues; } set { paramValues = value; } }

        private bool isChecked = false;
        public bool ischeked { get { return isChecked; } set { isChecked = value; } }

        /// <summary>
        /// Assigns the list to this instance and returns it rather than making a copy, so the
        /// caller and the original share one object.
        /// </summary>
        public virtual LinkageCmd Clone(List<KeyValue> paramList)
        {
            Params = paramList;
            return this;
        }
        /// <summary>
        /// Also copies IsChecked from ActionJs, so passing null throws a NullReferenceException
        /// after Params has already been replaced.
        /// </summary>
        public virtual LinkageCmd Clone(List<KeyValue> paramList, JsAction ActionJs)
        {
            Params = paramList;
            ischeked = ActionJs.IsChecked;
            return this;
        }
        /// <summary>
        /// Does nothing here, and subclasses may override it.
        /// </summary>
        public virtual void Dispose() { }
    }
}
