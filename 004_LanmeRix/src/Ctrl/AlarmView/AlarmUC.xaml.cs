/*
 * Shows a tree of alarm views and opens each leaf view as a docked tab, and lets the user add,
 * edit, delete and refresh view rules. Selecting a node stores it as the manager's current view. A
 * leaf gets an AlarmViewUC filtered by the view id, which is placed in a document pane under Panel
 * and tracked in dictLayoutDoc by that id. Add and edit reset check states held by singleton
 * managers, show AlarmViewConditionWindow over a view model, and pass the result to
 * AlarmViewManager. Delete removes the tab, the dictionary entry and the manager's record, so
 * dictLayoutDoc and Panel's documents must be kept in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using GARNOVIA.Common;
using LanmeRix.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.VM;
using LanmeRix.ObjM.Model;
using LanmeRix.ObjM;
using LanmeRix.Windows;
using TelsaFen.Common;
using LanmeRix.ObjM.VM;
using FenroRen.Cache;
using LanmeRix.ObjM.Manager;
using FenroRen.ObjM.Extend;
using System.Windows.Input;
using Xceed.Wpf.AvalonDock.Layout;

namespace LanmeRix.Ctrl.AlarmView
{
    [DesignTimeVisible(false)]
    public partial class AlarmUC : UserControl
    {
        /// <summary>
        /// Maps a view id to the LayoutDocument opened for it. An entry can outlive its tab after
        /// the user closes it; alarmViewTreeSelect drops such stale entries the next time that id
        /// is selected.
        /// </summary>
        private Dictionary<string, Xceed.Wpf.AvalonDock.Layout.LayoutDocument> dictLayoutDoc;

        public AlarmUC()
        {
            InitializeComponent();

            // Init runs before PEAlarmViewTrees is read, so the startup selection comes from
            // freshly loaded trees.
            AlarmViewManager.Instance.Init();
            dictLayoutDoc = new Dictionary<string, Xceed.Wpf.AvalonDock.Layout.LayoutDocument>();
            AlarmViewTree tree = AlarmViewManager.Instance.PEAlarmViewTrees.FirstOrDefault();
            // A leaf root, or no root at all, is selected directly; a branch root selects its
            // first child instead. A null node (an empty tree or a childless branch) only clears
            // currentAlarmView.
            if (tree == null || tree.nodeType == NODE_TYPE.node_leaf)
            {
                alarmViewTreeSelect(tree);
            }
            else
                alarmViewTreeSelect(tree.NodeChildren.FirstOrDefault());
        }

        private void addItem_Click(object sender, RoutedEventArgs e)
        {
            AlarmViewConditionWindow win = new AlarmViewConditionWindow(AlarmViewConditionWindow.UPDATE_MODE.NEW);

            AlarmViewVM peavm = new AlarmViewVM(new JsAlarmView());
            // Starts as a branch named "new"; after OK the dialog's group choice replaces
            // nodeType.
            peavm.Model.NodeName = "new";
            peavm.Model.nodeType = NODE_TYPE.node_branch;
            // These station, type and level collections belong to singleton managers, so clearing
            // them here resets the selections everyone shares. The dialog then starts with nothing
            // checked.
            foreach (var mw in ObjCfgManager.Instance.ObjWorthViews)
            {
                mw.Model.IsChecked = false;
            }

            foreach (ObjMonitoredStationTree st in AlarmObjCfgManager.Instance.ObjStationViews)
            {
                SetStationCheckAll(st, false);
            }
            foreach (AlarmTypeTree at in AlarmViewManager.Instance.PEAlarmTypes)
            {
                at.IsChecked = false;
            }
            foreach (AlarmLevelVM al in AlarmViewManager.Instance.PEAlarmLevels)
            {
                al.Model.IsChecked = false;
            }

            win.DataContext = peavm;

            win.Owner = ControlExtend.GetCurrentActiveWindow();
            // Only a confirmed dialog sends the rule; on cancel peavm is simply dropped.
            if (win.ShowDialog() == true)
            {
                if (win.IsGroup)
                    peavm.Model.nodeType = NODE_TYPE.node_branch;
                else
                    peavm.Model.nodeType = NODE_TYPE.node_leaf;
                AlarmViewManager.Instance.AddAlarmViewRuleSvr(peavm);
            }
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            if (AlarmViewManager.Instance.currentAlarmView != null)
            {
                // Deletes the ids listed in Model.Children from last to first, then the view
                // itself. Each id goes through DeleteById, so any open tab is closed too.
                if (AlarmViewManager.Instance.currentAlarmView.AVPEVM.Model.Children != null && AlarmViewManager.Instance.currentAlarmView.AVPEVM.Model.Children.Count > 0)
                {
                    for (int i = AlarmViewManager.Instance.currentAlarmView.AVPEVM.Model.Children.Count - 1; i >= 0; i--)
                    {
                        DeleteById(AlarmViewManager.Instance.currentAlarmView.AVPEVM.Model.Children[i]);
                    }
                }
                DeleteById(AlarmViewManager.Instance.currentAlarmView.AVPEVM.Model.id);
            }
        }

        /// <summary>
        /// Post-order walk: each child's subtree is handled before the child's own id, and the
        /// node's id comes last.
        /// </summary>
        private void DeleteAllSon(AlarmViewTree node)
        {
            if (node.NodeChildren != null && node.NodeChildren.Count > 0)
            {
                foreach (AlarmViewTree son in node.NodeChildren)
                {
                    DeleteAllSon(son);
                    DeleteById(son.AVPEVM.Model.id);
                }
            }
            DeleteById(node.AVPEVM.Model.id);
        }

        /// <summary>
        /// Looks up the id in dictLayoutDoc and searches every document pane under Panel for a
        /// document with that ContentId. A matching document is removed, and a pane left empty is
        /// removed from Panel as well.
        /// </summary>
        private void DeleteById(string id)
        {
            foreach (var kvp in dictLayoutDoc)
            {
                if (kvp.Key == id)
                {
                    // ToList takes a snapshot, so removing a pane from Panel.Children inside this
                    // loop does not break the enumeration.
                    foreach (Xceed.Wpf.AvalonDock.Layout.LayoutDocumentPane d in this.Panel.Descendents().OfType<Xceed.Wpf.AvalonDock.Layout.LayoutDocumentPane>().ToList())
                    {
                        if (d.Children != null && d.Children.Count > 0)
                        {
                            foreach (Xceed.Wpf.AvalonDock.Layout.LayoutDocument f in d.Children)
                            {
                                if (f.ContentId == id)
                                {
                                    d.Children.Remove(kvp.Value);
                                    dictLayoutDoc.Remove(kvp.Key);
                                    // Leaves the loop over d.Children right after removing from
                                    // that same collection, so it is never enumerated after the
                                    // change.
                                    break;
                                }
                            }
                            if (d.Children.Count == 0)
                            {
                                this.Panel.Children.Remove(d);
                                break;
                            }
                        }
                    }
                    dictLayoutDoc.Remove(kvp.Key);
                    // Ends the walk over dictLayoutDoc immediately after removing from it; going
                    // on enumerating a changed Dictionary would throw InvalidOperationException.
                    break;
                }
            }
            // Runs whether or not a tab was open, so a view with no document is still removed from
            // the manager.
            AlarmViewManager.Instance.dictJsAlarmView.Remove(id);
            AlarmViewManager.Instance.DeleteAlarmView(AlarmViewManager.Instance.GetTreeNodeById(id));
        }

        private void Edit_Click(object sender, RoutedEventArgs e)
        {
            // Type and level checks are cleared before the null checks below, so they are reset
            // even when no view is selected.
            foreach (AlarmTypeTree at in AlarmViewManager.Instance.PEAlarmTypes)
            {
                at.IsChecked = false;
            }
            foreach (AlarmLevelVM al in AlarmViewManager.Instance.PEAlarmLevels)
            {
                al.Model.IsChecked = false;
            }
            if (AlarmViewManager.Instance.currentAlarmView == null)
                return;
            AlarmViewVM peavm = AlarmViewManager.Instance.currentAlarmView.AVPEVM;
            if (peavm == null)
                return;
            var win = new AlarmViewConditionWindow(AlarmViewConditionWindow.UPDATE_MODE.UPDATE);
            // Station views re-check nodes in the Stations cache from dictIdStation. Any other
            // treeType re-checks the Devices cache from dictIdAlarmDevice.
            if (peavm.Model.treeType == TREETYPE.Station)
            {
                if (peavm.Model.dictIdStation != null)
                {
                    foreach (var gm in peavm.Model.dictIdStation)
                    {
                        foreach (DataTreeItem tree in DataSourceCache.Stations)
                        {
                            SetStationCheck(tree, gm.Value);
                        }
                    }
                }
            }
            else
            {
                foreach (var gm in peavm.Model.dictIdAlarmDevice)
                {
                    foreach (DataTreeItem tree in DataSourceCache.Devices)
                    {
                        SetStationCheck(tree, gm.Value);
                    }
                }
            }
            if (peavm.Model.AlarmType != null)
            {
                foreach (string typeCode in peavm.Model.AlarmType)
                {
                    foreach (AlarmTypeTree at in AlarmViewManager.Instance.PEAlarmTypes)
                    {
                        // Stored type codes are strings, so typeid is compared through ToString;
                        // for example, code "3" matches typeid 3.
                        if (typeCode == at.mete.typeid.ToString())
                        {
                            at.IsChecked = true;
                        }
                    }
                }
            }
            if (peavm.Model.AlarmLevel != null)
            {
                foreach (ALARMLEVEL level in peavm.Model.AlarmLevel)
                {
                    foreach (AlarmLevelVM al in AlarmViewManager.Instance.PEAlarmLevels)
                    {
                        if (level == al.Model.Level)
                        {
                            al.Model.IsChecked = true;
                        }
                    }
                }
            }
            // Restoration only ever sets checks to true; the earlier resets are what clear
            // selections from a previous edit.
            peavm.SetEditState();

            win.DataContext = peavm;

            // The dialog works on this same peavm instance, so the old name is kept to restore it
            // if the user cancels.
            var oldName = peavm.Model.NodeName;
            // Presets the dialog's group box from the node's current type.
            if (peavm.Model.nodeType == NODE_TYPE.node_branch)
            {
                win.addGroup.IsChecked = true;
            }
            else
            {
                win.addGroup.IsChecked = false;
            }
            win.Owner = ControlExtend.GetCurrentActiveWindow();
            if (win.ShowDialog() == true)
            {
                if (win.IsGroup)
                    peavm.Model.nodeType = NODE_TYPE.node_branch;
                else
                    peavm.Model.nodeType = NODE_TYPE.node_leaf;
                AlarmViewManager.Instance.EditAlarmViewRuleSvr(peavm);
                // Reloads the trees so they reflect the edited rule.
                AlarmViewManager.Instance.Init();
                // If the edited view has an open tab, its title is updated and its content
                // replaced with a new AlarmViewUC, so the tab shows the new conditions.
                foreach (var kvp in dictLayoutDoc)
                {
                    if (kvp.Key == peavm.Model.id)
                    {
                        var uc = new AlarmViewUC();
                        uc.SetAlarmDataGridFilter(peavm.Model.id);
                        kvp.Value.Title = peavm.Model.NodeName;
                        kvp.Value.ContentId = peavm.Model.id;
                        kvp.Value.Content = uc;
                        break;
                    }
                }
            }
            else
            {
                peavm.Model.NodeName = oldName;
            }
        }

        /// <summary>
        /// Depth-first search that checks every node whose ObjMonitoredVM id equals id. Once a node
        /// matches, its children are not visited. The direct cast throws InvalidCastException if
        /// ObjSource is any other type.
        /// </summary>
        private void SetStationCheck(DataTreeItem obj, string id)
        {
            if (((ObjMonitoredVM)obj.ObjSource).Model.Id == id)
            {
                obj.IsChecked = true;
            }
            else
            {
                if (obj.Children.Count > 0)
                {
                    foreach (var son in obj.Children)
                    {
                        SetStationCheck(son, id);
                    }
                }
            }
        }

        /// <summary>
        /// Sets state on the node and on every descendant, recursively.
        /// </summary>
        private void SetStationCheckAll(ObjMonitoredStationTree obj, bool state)
        {
            obj.IsChecked = state;

            if (obj.Children.Count > 0)
            {
                foreach (var son in obj.Children)
                {
                    SetStationCheckAll(son, state);
                }
            }
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            AlarmViewManager.Instance.Init();
        }

        private void alarmViewTree_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // If the selection is not an AlarmViewTree, null is passed on, which clears
            // currentAlarmView.
            AlarmViewTree peavt = (sender as TreeView).SelectedItem as AlarmViewTree;
            alarmViewTreeSelect(peavt);
        }

        private void alarmViewTreeSelect(AlarmViewTree peavt)
        {
            // Recorded even for null and branch nodes so Edit and Delete act on the selection;
            // only leaves open tabs.
            AlarmViewManager.Instance.currentAlarmView = peavt;
            if (peavt == null)
                return;
            if (peavt.nodeType == NODE_TYPE.node_leaf)
            {
                bool isContained = false;
                // When Panel's only child is an empty pane or an empty pane group, Panel is
                // cleared and dictLayoutDoc emptied. This forgets every id, and the new tab below
                // gets a fresh pane.
                if (this.Panel.Children.Count == 1)
                {
                    if (this.Panel.Children[0] is Xceed.Wpf.AvalonDock.Layout.LayoutDocumentPane)
                    {
                        Xceed.Wpf.AvalonDock.Layout.LayoutDocumentPane ldp = this.Panel.Children[0] as Xceed.Wpf.AvalonDock.Layout.LayoutDocumentPane;
                        if (!(ldp.Children.Count > 0))
                        {
                            this.Panel.Children.Clear();
                            dictLayoutDoc.Clear();
                        }
                    }
                    else if (this.Panel.Children[0] is Xceed.Wpf.AvalonDock.Layout.LayoutDocumentPaneGroup)
                    {
                        Xceed.Wpf.AvalonDock.Layout.LayoutDocumentPaneGroup ldpaneg = this.Panel.Children[0] as Xceed.Wpf.AvalonDock.Layout.LayoutDocumentPaneGroup;
                        if (!(ldpaneg.Children.Count > 0))
                        {
                            this.Panel.Children.Clear();
                            dictLayoutDoc.Clear();
                        }
                    }
                }
                // Looks for an open document with this id, both in panes directly under Panel and
                // in panes one level inside a pane group. Each match is activated.
                bool isFinded = false;
                foreach (var kvp in dictLayoutDoc)
                {
                    if (kvp.Key == peavt.AVPEVM.Model.id)
                    {
                        foreach (var lpe in this.Panel.Children)
                        {
                            if (lpe is Xceed.Wpf.AvalonDock.Layout.LayoutDocumentPane)
                            {
                                foreach (Xceed.Wpf.AvalonDock.Layout.LayoutDocument d in ((Xceed.Wpf.AvalonDock.Layout.LayoutDocumentPane)lpe).Children)
                                {
                                    if (d.ContentId == kvp.Key)
                                    {
                                        isFinded = true;
                                        d.IsActive = true;
                                    }
                                }
                            }
                            else if (lpe is Xceed.Wpf.AvalonDock.Layout.LayoutDocumentPaneGroup)
                            {
                                foreach (Xceed.Wpf.AvalonDock.Layout.ILayoutDocumentPane iden in ((Xceed.Wpf.AvalonDock.Layout.LayoutDocumentPaneGroup)lpe).Children)
                                {
                                    if (iden is Xceed.Wpf.AvalonDock.Layout.LayoutDocumentPane)
                                    {
                                        foreach (Xceed.Wpf.AvalonDock.Layout.LayoutDocument d in ((Xceed.Wpf.AvalonDock.Layout.LayoutDocumentPane)iden).Children)
                                        {
                                            if (d.ContentId == kvp.Key)
                                            {
                                                isFinded = true;
                                                d.IsActive = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // An id found in the dictionary without a matching document means its tab
                        // is gone. The entry is removed so a new tab is created, and Add at the
                        // end cannot hit a duplicate key.
                        if (isFinded)
                        {
                            isContained = true;
                            break;
                        }
                        else
                        {
                            this.dictLayoutDoc.Remove(kvp.Key);
                            // Break right after Remove, so the changed dictionary is not
                            // enumerated further.
                            break;
                        }
                    }
                }
                if (!isContained)
                {
                    var uc = new AlarmViewUC();
                    uc.SetAlarmDataGridFilter(peavt.AVPEVM.Model.id);

                    var ldoc = new Xceed.Wpf.AvalonDock.Layout.LayoutDocument();
                    ldoc.Title = peavt.Name;
                    ldoc.ContentId = peavt.AVPEVM.Model.id;
                    ldoc.Content = uc;
                    // With no children, a new pane is created for the document. Otherwise the
                    // document goes into the first pane inside a leading group, or into the
                    // leading pane itself.
                    if (this.Panel.Children.Count < 1)
                    {
                        var ldp = new Xceed.Wpf.AvalonDock.Layout.LayoutDocumentPane();
                        ldp.Children.Add(ldoc);
                        this.Panel.Children.Add(ldp);
                        ldoc.IsActive = true;
                    }
                    else
                    {
                        var ipe = this.Panel.Children[0];
                        if (ipe is Xceed.Wpf.AvalonDock.Layout.LayoutDocumentPaneGroup)
                        {
                            var ldp = ipe.Descendents().OfType<Xceed.Wpf.AvalonDock.Layout.LayoutDocumentPane>().FirstOrDefault();
                            ldp.Children.Add(ldoc);
                            ldoc.IsActive = true;
                        }
                        else if (ipe is Xceed.Wpf.AvalonDock.Layout.LayoutDocumentPane)
                        {
                            ((Xceed.Wpf.AvalonDock.Layout.LayoutDocumentPane)ipe).Children.Add(ldoc);
                            ldoc.IsActive = true;
                        }
                    }
                    // Dictionary.Add throws on a duplicate key. Here the id was either never
                    // present or was just removed above.
                    this.dictLayoutDoc.Add(peavt.AVPEVM.Model.id, ldoc);
                }
            }
        }

        private void alarmViewTree_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Climbs from the clicked element to the TreeViewItem containing it, such as from a
            // header TextBlock up to its item.
            TreeViewItem treeViewItem = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
            if (treeViewItem != null)
            {
                // Focusing the TreeViewItem selects it, so SelectedItem below is the node that was
                // right-clicked. Handled stops further processing of the right-button press.
                treeViewItem.Focus();
                e.Handled = true;
            }
            if (treeViewItem != null)
            {
                var treeItem = (sender as TreeView).SelectedItem as AlarmViewTree;
                AlarmViewManager.Instance.currentAlarmView = treeItem;
            }
            else
            {
                // A right-click outside any item clears the current view, so Edit and Delete then
                // do nothing.
                AlarmViewManager.Instance.currentAlarmView = null;
            }
        }

        /// <summary>
        /// Walks up visual parents until a type exactly equal to T is found, so subclasses of T do
        /// not match. Returns null when the root is passed without a match.
        /// </summary>
        static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            while (source != null && source.GetType() != typeof(T))
            {
                source = VisualTreeHelper.GetParent(source);
            }

            return source;
        }
    }
}
