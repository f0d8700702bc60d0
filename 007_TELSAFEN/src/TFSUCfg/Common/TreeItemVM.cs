/*
 * Builds a tree of view-model nodes over model objects for a tree view. Each TreeItemVM wraps one
 * object, reads its label and child list by property name through reflection or a VMBase, and
 * builds its children recursively in the constructor. CreateTreeView puts its display, child and
 * check-box settings into static fields so the delegate-based CreateTreeItem can use them. It then
 * wraps the root list and each root's child list in CollectionAutoKeepStep, so edits to them are
 * written back to the model lists. Selection, expansion and check state notify only when their
 * value changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Collections.ObjectModel;
using GARNOVIA.Common;

namespace TFSUCfg.Common
{
public class TreeItemsSourceVM : CanNotifyPropertyChanged
{
     public TreeItemsSourceVM(IList objs)
    {
    }

    
}
public class TreeItemVM : CanNotifyPropertyChanged
{

    /// <summary>
    /// Static settings read by CreateTreeItem, which receives only the object; CreateTreeView must
    /// set them first, and each call overwrites them for all later uses.
    /// </summary>
    static string _childName;
    static string _firDispName;
    static bool _hasCheckBox;
    string _DisplayPropertyName;
     
    IList<TreeItemVM> _Children = new List<TreeItemVM>();
    public static TreeItemVM FindTreeItem(object treeItem, ObservableCollection<TreeItemVM> treeLayer)
    {
        // Matches by reference and returns the first node wrapping the object, or null.
        return treeLayer.Where(cc => cc.Obj == treeItem).FirstOrDefault();
    }
    public static TreeItemVM CreateTreeItem(object obj)
    {
        return new TreeItemVM(obj, _firDispName, _childName, _hasCheckBox);
    }
    public static object GetObj(TreeItemVM item)
    {
        return item.Obj;
    }
    /// <summary>
    /// 创建tree对象
    /// </summary>
    /// <param name="firstLay">第一层有多个根，也可以是一个</param>
    /// <returns></returns>
    public static IList<TreeItemVM> CreateTreeView(IList firstLay, string childName, string firDispName, string childDispName, bool hasCheckBox, string childChildName)
    {
        _firDispName = firDispName;
        _hasCheckBox = hasCheckBox;
        _childName = childName;
        // Roots are created through CreateTreeItem with the first-layer settings, and GetObj
        // unwraps them when the collection writes back to firstLay.
        var firColl = new CollectionAutoKeepStep<TreeItemVM>(firstLay, CreateTreeItem, GetObj);
        foreach (var item in firColl)
        {
            var vm = item;
            // The children each root constructor already built are replaced with a collection
            // bound to the model's child list, so second-level edits reach the model; deeper
            // levels stay plain lists.
            var source = GetChildrenByPropName(childName, item.Obj);
            if (source != null)
            {
                vm._Children = new CollectionAutoKeepStep<TreeItemVM>(source, o => new TreeItemVM(o, childDispName, childName, hasCheckBox), GetObj);
            }
        }
        return firColl;
    }
    public string ShowText
    {
        get
        {
            // Reads the display property by reflection first and through the VMBase lookup when
            // that fails; a value that is not a string shows as null.
            if (!string.IsNullOrEmpty(_DisplayPropertyName) && Obj != null)
            {
                object result = null;
                if (!VMBase.FindPropertyValue(_DisplayPropertyName, out result, Obj))
                {
                    var vmO = Obj as VMBase;
                    if (vmO != null)
                    {
                        vmO.TryGetPropertyByName(_DisplayPropertyName, out result);
                    }

                }
                return result as string;

            }
            return null;
        }
        set
        {
            if (!string.IsNullOrEmpty(_DisplayPropertyName) && Obj != null)
            {
                if (!VMBase.SetPropertyValue(_DisplayPropertyName, value, Obj))
                {
                    var vmO = Obj as VMBase;
                    if (vmO != null)
                    {
                        vmO.TrySetPropertyByName(_DisplayPropertyName, value);
                    }
                }
            }
            // Notifies on every set, whether or not a property was actually written.
            Notify("ShowText");
        }
    }
    public object Obj { get; set; }
    public bool HasCheckBox { get; set; }
    public IList<TreeItemVM> Children
    {
        get { return _Children; }

    }

    public IList GetChildren(object item, string childName)
    {
        var iTreeItem = item as ITreeItem;
        // An ITreeItem names its own child property, which takes the place of the one passed in.
        var str = iTreeItem == null ? childName : iTreeItem.ChildProperty;
        return GetChildrenByPropName(str, item);

    }
    private static IList GetChildrenByPropName(string childrenPropertyName, object item)
    {
        object src = null;
        if (string.IsNullOrEmpty(childrenPropertyName))
        {
            return null;
        }
        // Falls back to the VMBase lookup when reflection finds no readable property; anything
        // that is not an IList gives null.
        if (!VMBase.FindPropertyValue(childrenPropertyName, out src, item))
        {
            var baseVm = item as VMBase;
            if (baseVm == null)
            {
                return null;
            }
            baseVm.TryGetPropertyByName(childrenPropertyName, out src);
        }

        return src as IList;
    }
    public TreeItemVM(Object objectVM, string displayProperty, string childProperty, bool bHasCheckBox)
    {
        this.Obj = objectVM;
        _DisplayPropertyName = displayProperty;
        this.HasCheckBox = bHasCheckBox;
        // A null child property makes this node a leaf.
        if (childProperty != null)
        {
            var objChild = GetChildren(objectVM, childProperty);
            if (objChild == null)
            {
                return;
            }
            foreach (var item in objChild)
            {
                var itemChild = item as ITreeItem;
                TreeItemVM itemVm = null;
                if (itemChild != null)
                {
                    // An ITreeItem child uses the property named by its DisplayName as its label
                    // and gets a null child property, so its own children are not built.
                    itemVm = new TreeItemVM(item, itemChild.DisplayName, null, bHasCheckBox);
                }
                else
                {
                    // Other children reuse this node's display and child property names, so the
                    // recursion continues until a node has no child list.
                    itemVm = new TreeItemVM(item, displayProperty, childProperty, bHasCheckBox);

                }
                Children.Add(itemVm);
            }
        }

    }
    bool _IsSelected;
    public bool IsSelected
    {
        get { return _IsSelected; }
        set
        {
            // These setters return early on an unchanged value, so bindings are notified only when
            // the state really changes.
            if (_IsSelected == value) return;
            _IsSelected = value;
            Notify("IsSelected");
        }
    }
    bool _IsExpanded;
    public bool IsExpanded
    {
        get { return _IsExpanded; }
        set
        {
            if (_IsExpanded == value) return;
            _IsExpanded = value;
            Notify("IsExpanded");
        }
    }
    bool _IsChecked;
    public bool IsChecked
    {
        get { return _IsChecked; }
        set
        {
            if (_IsChecked == value) return;
            _IsChecked = value;
            Notify("IsChecked");
        }
    }

}
}
