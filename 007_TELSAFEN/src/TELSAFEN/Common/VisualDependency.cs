/*
 * Searches WPF element trees: up or down the visual tree with VisualTreeHelper, and through the
 * logical tree with LogicalTreeHelper. Each single-result search is a recursive depth-first walk
 * that returns the first node of type T it reaches, testing a child before descending into it and
 * finishing that child's subtree before moving to its next sibling. The collecting searches fill
 * one list passed by ref and stop descending at every node that already is a T.
 * IsDependencyHasParent is a yes-or-no wrapper over FindVisualParent.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace TelsaFen.Common
{
    public static class VisualDependency
    {
        /// <summary>
        /// 判断依赖元素是否有指定父节点
        /// </summary>
        /// <typeparam name="T">父节点类型</typeparam>
        /// <param name="depObj">依赖元素</param>
        /// <returns>是否有</returns>
        public static bool IsDependencyHasParent<T>(DependencyObject depObj) where T : DependencyObject
        {
            // A null or non-Visual object gives false without any search.
            if (depObj != null && depObj is Visual)
            {
                T parentObj = FindVisualParent<T>(depObj);
                if (parentObj != null)
                {
                    return true;
                }

            }
            return false;
        }
        /// <summary>
        /// 获取依赖元素某类型的父节点
        /// </summary>
        /// <typeparam name="T">父节点类型</typeparam>
        /// <param name="i_dobj">依赖元素</param>
        /// <returns>父节点</returns>
        public static T FindVisualParent<T>(DependencyObject i_dobj) where T : DependencyObject
        {
            // Climbs one parent per call and returns the nearest ancestor of type T, so a Button
            // in a Grid in a Window, asked for Window, returns that Window; the start object
            // itself is never returned, and reaching the root or a non-Visual ancestor yields
            // null.
            if (i_dobj != null && i_dobj is Visual)
            {
                DependencyObject parentObject = VisualTreeHelper.GetParent(i_dobj);
                if (parentObject != null)
                {
                    if (parentObject is T)
                    {
                        return (T)parentObject;
                    }
                    parentObject = FindVisualParent<T>(parentObject);
                    if (parentObject != null)
                    {
                        if (parentObject is T)
                        {
                            return (T)parentObject;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 依赖对象的第一个子节点，若无，则递归其子节点进行查找
        /// </summary>
        /// <typeparam name="T">子节点类型</typeparam>
        /// <param name="i_dObj">依赖对象</param>
        /// <returns>指定类型子节点</returns>
        public static T FindVisualChildren<T>(DependencyObject i_dObj) where T : DependencyObject
        {
            // i_dObj must be a Visual or Visual3D, as VisualTreeHelper requires; the start object
            // itself is not tested.
            int count = VisualTreeHelper.GetChildrenCount(i_dObj);// 找到当前元素下一层元素的个数
            for (int i = 0; i < count; i++)
            {
                DependencyObject dobj = VisualTreeHelper.GetChild(i_dObj, i);
                if (dobj != null)
                {
                    if (dobj is T)
                    {
                        // Take a root whose first child is a Grid holding a Button and whose
                        // second child is a Button: searching for Button returns the one inside
                        // the Grid, because the first child's subtree is searched before the
                        // second child.
                        return (T)dobj;
                    }
                    dobj = FindVisualChildren<T>(dobj);
                    if (dobj != null)
                    {
                        if (dobj is T)
                        {
                            return (T)dobj;
                        }
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// 按名称查找指定类型的子节点，若无，则递归其子节点进行查找
        /// </summary>
        /// <typeparam name="T">子节点类型</typeparam>
        /// <param name="i_dObj">依赖对象</param>
        /// <param name="name">控件名称</param>
        /// <returns>指定类型子节点</returns>
        public static T FindControlByName<T>(DependencyObject i_dObj, String name) where T : DependencyObject
        {
            int count = VisualTreeHelper.GetChildrenCount(i_dObj);// 找到当前元素下一层元素的个数
            for (int i = 0; i < count; i++)
            {
                DependencyObject dobj = VisualTreeHelper.GetChild(i_dObj, i);
                if (dobj != null)
                {
                    FrameworkElement felement = dobj as FrameworkElement;
                    // A node counts only if it is both a T and a FrameworkElement whose Name
                    // equals name exactly, case included; nodes that fail the test are still
                    // searched below.
                    if (dobj is T && felement != null && felement.Name.Equals(name))
                    {
                        return (T)dobj;
                    }
                    dobj = FindControlByName<T>(dobj, name);
                    if (dobj != null)
                    {
                        if (dobj is T)
                        {
                            return (T)dobj;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 依赖对象的所有指定类型的子节点列表，通过递归进行查找
        /// </summary>
        public static List<T> FindVisualAllChildren<T>(DependencyObject dObj) where T : DependencyObject
        {
            List<T> list = new List<T>();
            // The start object itself is never added.
            FindVisualAllChildren<T>(dObj, ref list);
            return list;
        }

        /// <summary>
        /// 依赖对象的所有指定类型的子节点列表，通过递归进行查找
        /// </summary>
        public static void FindVisualAllChildren<T>(DependencyObject i_dObj, ref List<T> i_lst) where T : DependencyObject
        {
            // i_lst must not be null; matches are appended, so a caller can gather results from
            // several roots into one list.
            int count = VisualTreeHelper.GetChildrenCount(i_dObj);
            for (int i = 0; i < count; i++)
            {
                DependencyObject dobj = VisualTreeHelper.GetChild(i_dObj, i);
                if (dobj != null)
                {
                    // A matched node's subtree is not searched, so a Border nested inside a
                    // matched Border is not added.
                    if (dobj is T)
                    {
                        i_lst.Add((T)dobj);
                    }
                    else
                    {
                        FindVisualAllChildren<T>(dobj, ref i_lst);
                    }
                }
            }
        }


        /// <summary>
        ///  逻辑树中查找第一个指定的父节点
        /// </summary>
        public static T FindLogicParent<T>(DependencyObject dObj) where T : DependencyObject
        {
            // A null object yields null; unlike FindVisualParent, any DependencyObject can start
            // the walk.
            if (dObj != null)
            {
                DependencyObject parent = LogicalTreeHelper.GetParent(dObj);
                if (parent != null)
                {
                    // This returns the logical parent when it is a T.
                    if (parent is T)
                    {
                        return (T)parent;
                    }
                    // Otherwise the walk continues up the logical tree.
                    parent = FindLogicParent<T>(parent);
                    if (parent != null)
                    {
                        if (parent is T)
                        {
                            return (T)parent;
                        }
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// 逻辑树中查找第一个指定的子节点
        /// </summary>
        public static T FindLogicChildren<T>(DependencyObject dObj) where T : DependencyObject
        {
            if (dObj != null)
            {
                // Logical children can be plain objects such as strings; they fail the T test and,
                // turned into a null DependencyObject, end their own recursion at the null check.
                var childs = LogicalTreeHelper.GetChildren(dObj);
                var et = childs.GetEnumerator();
                if (et != null)
                {
                    while (et.MoveNext())
                    {
                        Object _child = et.Current;
                        if (_child is T)
                        {
                            return (T)_child;
                        }
                        _child = FindLogicChildren<T>(_child as DependencyObject);
                        if (_child != null && _child is T)
                        {
                            return (T)_child;
                        }
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// 逻辑树中查找所有指定子节点列表
        /// </summary>
        public static List<T> FindLogicAllChildren<T>(DependencyObject dObj) where T : DependencyObject
        {
            List<T> lstTarget = new List<T>();
            // The start object itself is never added.
            FindLogicAllChildren<T>(dObj, ref lstTarget);

            return lstTarget;
        }

        /// <summary>
        /// 逻辑树中查找所有指定子节点列表
        /// </summary>
        private static void FindLogicAllChildren<T>(DependencyObject dObj, ref List<T> lstObjs) where T : DependencyObject
        {
            if (dObj != null)
            {
                var childs = LogicalTreeHelper.GetChildren(dObj);
                var et = childs.GetEnumerator();
                if (et != null)
                {
                    while (et.MoveNext())
                    {
                        Object _child = et.Current;
                        // A matched child is added without looking inside it, so T nodes nested in
                        // a T are not collected.
                        if (_child is T)
                        {
                            lstObjs.Add((T)_child);
                        }
                        else
                        {
                            // Under a child that is not a T, every nested T is added.
                            FindLogicAllChildren<T>(_child as DependencyObject, ref lstObjs);
                        }
                    }
                }
            }
        }
    }
}
