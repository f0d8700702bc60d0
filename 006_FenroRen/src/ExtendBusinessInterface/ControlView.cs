/*
 * Pairs a WPF control with the object type it displays, plus a list of category strings and an
 * untyped command object for driving the control. The constructor starts the category list empty,
 * so ObjCategories is non-null until a caller assigns null to it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace FenroRen.ExtendBusinessInterface
{
    //可见控件包括
    //1）控件(视图控件)，
    //2）列信息。
    public class ControlView
    {
        Control _view;
        public Control Ctrl
        {
            get { return _view; }
            set { _view = value; }
        }
        /// <summary>
        /// 控制控件的接口变量(针对小工具)
        /// </summary>
        public object ControlCommand
        {
            get { return _controlCommand; }
            set { _controlCommand = value; }
        }
        /// <summary>
        /// Typed as object, so whoever reads ControlCommand must cast it to the interface the
        /// control actually exposes.
        /// </summary>
        object _controlCommand;

        #region ObjCategories
        List<string> _objCategories;
        public List<string> ObjCategories
        {
            get { return _objCategories; }
            set {  _objCategories=value; }
        }
        #endregion

        //for what kind of types
        /// <summary>
        /// 展示控件，所需类型
        /// </summary>
        public Type ObjType
        {
            get { return _objType; }
            set { _objType = value; }
        }
        Type _objType;

        /// <summary>
        /// Both arguments are stored as given, with no null check.
        /// </summary>
        public ControlView(Control viewControl, Type objType)
        {
            ObjCategories = new List<string>();
            Ctrl = viewControl;
            ObjType = objType;
        }
    }
}
