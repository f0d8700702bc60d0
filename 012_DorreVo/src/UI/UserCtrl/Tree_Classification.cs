/*
 * Holds one named category of a tree, with its list of checked child items and an expanded flag
 * that starts true; Notify raises PropertyChanged for whatever property name it is given.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace DorreVo.UI.UserCtrl
{
    /// <summary>
    /// 树的分类
    /// </summary>
    public class Tree_Classification : INotifyPropertyChanged
    {
        #region Variables

        private string _Name;

        /// <summary>
        /// Stores the list reference exactly as assigned and stays null until Children is set.
        /// </summary>
        private List<Tree_CheckedItem> _Children;

        private bool _IsExpanded;

        #endregion

        #region Functions

        public string Name
        {
            get { return _Name; }
            set 
            { 
                _Name = value; 
            }
        }

        public List<Tree_CheckedItem> Children
        {
            get { return _Children; }
            set
            {
                _Children = value;
            }
        }

        public Tree_Classification() 
        {
            this.IsExpanded = true;
        }

        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set { _IsExpanded = value; }
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void Notify(string propName) 
        {
            // Skips raising when no handler is subscribed, because invoking a null delegate would
            // throw NullReferenceException.
            if (this.PropertyChanged != null) 
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
    }
}
