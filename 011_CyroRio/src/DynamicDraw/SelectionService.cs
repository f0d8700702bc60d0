/*
 * Tracks the selected designer elements of one canvas and selects whole groups. Selecting one
 * element climbs ParentID links to its outermost group, then marks that group and every nested
 * member. CurrentSelection returns the live internal list.
 */
using System.Collections.Generic;
using System.Linq;

namespace DynamicDraw
{
    /// <summary>
    /// 设计器的选中管理
    /// </summary>
    public class SelectionService
    {
        private DesignerCanvas designerCanvas;
        private List<ISelectable> currentSelection = new List<ISelectable>();

        public SelectionService(DesignerCanvas canvas)
        {
            this.designerCanvas = canvas;
        }

        /// <summary>
        /// 当前选中的元素
        /// </summary>
        public List<ISelectable> CurrentSelection
        {
            get { return currentSelection; }
        }

        /// <summary>
        /// 只选中指定元素（连同它所在的组）
        /// </summary>
        internal void SelectItem(ISelectable item)
        {
            // The previous selection is cleared first, so a selection is replaced, never extended.
            this.ClearSelection();
            // Group members that are not ISelectable are skipped by OfType.
            foreach (ISelectable groupItem in this.GetGroupMembers(item).OfType<ISelectable>())
            {
                groupItem.IsSelected = true;
                currentSelection.Add(groupItem);
            }
        }

        /// <summary>
        /// 清除选中
        /// </summary>
        public void ClearSelection()
        {
            // Each item is unmarked before the list is emptied, so IsSelected stays in step with
            // the list.
            currentSelection.ForEach(item => item.IsSelected = false);
            currentSelection.Clear();
        }

        /// <summary>
        /// 元素所在的最外层组及其全部成员；不在组里的元素只返回自身
        /// </summary>
        public IEnumerable<IGroupable> GetGroupMembers(ISelectable item)
        {
            // Only canvas children that implement IGroupable count. A ParentID not found among
            // them ends the climb at the last element reached.
            List<IGroupable> list = this.designerCanvas.Children.OfType<IGroupable>().ToList();
            IGroupable root = item as IGroupable;
            if (root == null)
            {
                // A non-groupable item gives an empty list, so SelectItem then selects nothing.
                return new List<IGroupable>();
            }
            // Climb to the outermost group, then collect it and everything nested under it.
            while (root.ParentID != System.Guid.Empty)
            {
                IGroupable parent = list.FirstOrDefault(g => g.ID == root.ParentID);
                if (parent == null)
                {
                    break;
                }
                root = parent;
            }
            List<IGroupable> members = new List<IGroupable>();
            this.CollectMembers(list, root, members);
            return members;
        }

        private void CollectMembers(List<IGroupable> list, IGroupable parent, List<IGroupable> members)
        {
            members.Add(parent);
            // The g != parent check skips an element whose ParentID is its own ID.
            foreach (IGroupable child in list.Where(g => g.ParentID == parent.ID && g != parent))
            {
                this.CollectMembers(list, child, members);
            }
        }
    }
}
