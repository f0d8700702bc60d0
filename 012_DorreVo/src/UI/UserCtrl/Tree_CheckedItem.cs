/*
 * A tree-row wrapper around a JsAction. IsChecked raises PropertyChanged so a bound check box
 * refreshes, while IsExpanded raises no notification. The constructor fills an empty discribe from
 * the action's name so the row always has text to show.
 */
using FenroRen.ObjM.VM;
using SolteVan.Ctrl;
using SolteVan.Windows;
using DorreVo.jsObj;
using System.ComponentModel;
using FenroRen.Cache;

namespace DorreVo.UI.UserCtrl
{
    public class Tree_CheckedItem : INotifyPropertyChanged
    {
        private JsAction _cmd;
        public JsAction Cmd { get { return _cmd; } set { _cmd = value; } }

        bool _ischecked = false;
        public bool IsChecked
        {
            // Only the setter raises IsChecked; reading the property notifies no listeners.
            get { return _ischecked; }
            set { _ischecked = value; Notify("IsChecked"); }
        }

        public Tree_CheckedItem(JsAction cmd)
        {
            Cmd = cmd;
            // A null action is allowed, and the description step is then skipped.
            if (Cmd != null)
            {
                if (string.IsNullOrEmpty(Cmd.discribe))
                {
                    // This writes into the passed JsAction itself rather than into a field of this
                    // wrapper.
                    Cmd.discribe = Cmd.name;
                }
            }

        }

        bool _isexpanded = false;
        /// <summary>
        /// IsExpanded raises no notification, so changes made from code are not pushed to bound
        /// views.
        /// </summary>
        public bool IsExpanded { get { return _isexpanded; } set { _isexpanded = value; } }

        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void Notify(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
    }
}
