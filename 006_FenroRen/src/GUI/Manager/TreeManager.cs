/*
 * Holds shared view state in one lazily created instance: the currently monitored object view
 * model, the current mete and whether the view is shown. The setters for the monitored object and
 * the show flag raise a change notification only when the new value differs, so bound views
 * refresh only on real changes.
 */
using GARNOVIA.Common;
using FenroRen.ObjM;
using FenroRen.ObjM.VM;
using FenroRen.ObjM.Model;
using System.Windows;
using FenroRen.Template.VM;

namespace FenroRen.GUI.Manager
{
    public class TreeManager : CanNotifyPropertyChanged
    {
        private static TreeManager _Instnace = null;

        public static TreeManager Instance
        {
            get
            {
                // The instance is created on the first read, and every later read returns that
                // same instance.
                if (_Instnace == null)
                {
                    _Instnace = new TreeManager();
                }
                return _Instnace;
            }
        }

        private ObjMonitoredVM _CurrentMonitoredVM = null;

        public ObjMonitoredVM CurrentMonitoredVM
        {
            get { return _CurrentMonitoredVM; }
            set
            {
                if (value != _CurrentMonitoredVM)
                {
                    _CurrentMonitoredVM = value;
                    Notify("CurrentMonitoredVM");
                }
            }
        }

        /// <summary>
        /// Unlike the other properties, assigning this raises no change notification.
        /// </summary>
        public VMObjBase<MeteInstance> CurrentMete { get; set; }

        /// <summary>
        /// 是否显示视图
        /// </summary>
        private bool _IsShowView = true;
        public bool IsShowView
        {
            get { return _IsShowView; }
            set
            {
                if (value != _IsShowView)
                {
                    _IsShowView = value;
                    Notify("IsShowView");
                }
            }
        }
    }
}
