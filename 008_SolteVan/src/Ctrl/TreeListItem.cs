/*
 * A ListView row that shows one TreeNode and lets the keyboard expand, collapse and move focus
 * through the tree. Setting Node raises a change notification, applies the row's visibility from
 * the node's Tag model, and subscribes to that model so the row shows or collapses whenever its
 * IsVisible changes. The arrow and plus/minus keys set IsExpanded and then call ChangeFocus, which
 * focuses the row built for the target node or, if no row exists, stores the node in the tree's
 * PendingFocusNode. Keys not handled here go on to the base ListViewItem.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Media;
using IsFitDomain.Interface;

namespace SolteVan.Ctrl
{
    public class TreeListItem : ListViewItem, INotifyPropertyChanged
    {
        public delegate void MouseLeftButtonDownHandler(object sender, MouseButtonEventArgs e);

        TreeNode node;

        public TreeNode Node
        {
            get { return node; }
            // Subscribers to PropertyChanged are told of the new node before its model is read, so
            // visibility and the model subscription are applied after that notification.
            internal set
            {
                node = value;
                OnPropertyChanged("Node");
                OnApplyData();
            }
        }

        public bool IsPrepareContainerForItem
        {
            get;
            set;
        }
       
        private Color borderBrushColor = Color.FromArgb(255, 96, 153, 200);

        public TreeListItem()
        {
            // A 1-unit bottom border draws a line under each row, and the -2 left margin moves the
            // row 2 units left.
            this.BorderThickness = new Thickness(0, 0, 0, 1);
			this.Margin = new Thickness(-2, 0, 0, 0);
        }   

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
        }

        /// <summary>
        /// Right on a collapsed node expands it and keeps focus on it. A second Right then moves
        /// focus to its first child, if it has children.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (node != null)
            {
                switch (e.Key)
                {
                    case Key.Right:
                        {
                            e.Handled = true;

                            if (!node.IsExpanded)
                            {
                                node.IsExpanded = true;
                                ChangeFocus(node);
                            }
                            else if (node.Children.Count > 0)
                            {
                                ChangeFocus(node.Children[0]);
                            }
                        }
                        break;
                    case Key.Left:
                        {
                            e.Handled = true;

                            // Left collapses only a node that is both expanded and expandable; any
                            // other node passes focus to its parent.
                            if (node.IsExpanded && node.IsExpandable)
                            {
                                node.IsExpanded = false;
                                ChangeFocus(node);
                            }
                            else
                            {
                                ChangeFocus(node.Parent);
                            }
                        }
                        break;
                    case Key.Subtract:
                        {
                            e.Handled = true;

                            node.IsExpanded = false;
                            ChangeFocus(node);
                        }
                        break;
                    case Key.Add:
                        {
                            e.Handled = true;

                            node.IsExpanded = true;
                            ChangeFocus(node);
                        }
                        break;
                }
            }

            // Left, Right, Add and Subtract are marked handled, so the base ListViewItem never
            // acts on them. Other keys, and every key while node is null, reach the base.
            if (!e.Handled)
            {
                base.OnKeyDown(e);
            }
        }

        /// <summary>
        /// The parameter hides the node field, so focus goes to the node passed in, not this row's
        /// node.
        /// </summary>
        private void ChangeFocus(TreeNode node)
        {
            TreeList tree = node.Tree;

            if (tree != null)
            {
                // ContainerFromItem gives no row for a node whose container has not been
                // generated, for example children that have only just been expanded.
                TreeListItem item = tree.ItemContainerGenerator.ContainerFromItem(node) as TreeListItem;

                if (item != null)
                {
                    item.Focus();
                }
                else
                {
                    tree.PendingFocusNode = node;
                }
            }
        }

        private void OnApplyData()
        {
            ITreeModel treeModel = node.Tag;

            if (treeModel != null)
            {
                SetVisiblity(treeModel);
                treeModel.PropertyChanged += new PropertyChangedEventHandler(TreeModel_PropertyChanged);
            }
        }

        private void SetVisiblity(ITreeModel treeModel)
        {
            if (treeModel.IsVisible)
            {
                this.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Only a change to IsVisible updates the row; all other property names are ignored.
        /// </summary>
        private void TreeModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ITreeModel treeModel = sender as ITreeModel;

            if (treeModel != null)
            {
                switch (e.PropertyName)
                {
                    case "IsVisible":
                        SetVisiblity(treeModel);
                        break;
                }
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion
    }
}
