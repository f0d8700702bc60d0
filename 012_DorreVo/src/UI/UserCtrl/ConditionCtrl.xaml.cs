/*
 * A user control for choosing the target of an alarm condition. Its DataContext is read as a
 * JsTargetBase, and that object's type decides what ItemsSource returns: nothing, distinct
 * template catalogs, templates, or a station or device list. Templates are filtered by IsArea.
 * PropertyChanged("ItemsSource") fires when the combo box selection changes and when the object
 * given to SetDepend changes, so bindings re-read the list. The TO_ID device case reads that
 * object's id, so SetDepend must be called first. AreaItemsConverter maps a bare OBJ_TARGET_TYPE
 * to similar lists, but for TO_ID it returns object views rather than the station or device tree.
 */
using FenroRen.Cache;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using FenroRen.Template.Manager;
using FenroRen.Template.Model;
using DorreVo.jsObj;
using GARNOVIA.Common;
using TelsaFen.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DorreVo.UI.UserCtrl
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class ConditionCtrl : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for IsArea; the control starts in device mode.
        /// </summary>
        bool _IsArea = false;
        public ConditionCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Its id selects the device subtree for TO_ID, and any property change on it causes
        /// ItemsSource to be re-read.
        /// </summary>
        JsTargetBase tbDepend = null;

        /// <summary>
        /// Keeps tb for the TO_ID lookup and turns each of its property changes into an ItemsSource
        /// notification.
        /// </summary>
        public void SetDepend(JsTargetBase tb)
        {
            tbDepend = tb;
           tbDepend.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnObjChanged);
       }

        private void OnObjChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any changed property name is forwarded as "ItemsSource", since the list can depend
            // on both type and id.
            if (tbDepend != null)
            {
                if (null != PropertyChanged)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ItemsSource"));
            }
        }


        /// <summary>
        /// Recomputed on every get, with nothing cached; the Where and Distinct queries are lazy,
        /// so they read TemplatesManager only when the binding enumerates them.
        /// </summary>
        public IEnumerable<object> ItemsSource
        {
            get
            {
                if (AlarmCondition == null)
                {
                    return null;
                }
                else
                {
                    switch (this.AlarmCondition.type)
                    {
                        case OBJ_TARGET_TYPE.TO_ALL:
                            return null;
                        case OBJ_TARGET_TYPE.TO_ALL_BY_CATALOG:
                            // The filter reads as (cc.Type == AREA) == IsArea, so area mode
                            // keeps area templates and device mode keeps all others;
                            // catalogs are de-duplicated.
                            return TemplatesManager.Instance.Items.Where(cc => cc.Type == TEMPLATETYPE.AREA == IsArea && !string.IsNullOrEmpty(cc.Catalog)).Select(cc => cc.Catalog).Distinct();
                        case OBJ_TARGET_TYPE.TO_ALL_BY_TEMPLATE:
                            return TemplatesManager.Instance.Items.Where(cc => cc.Type == TEMPLATETYPE.AREA == IsArea && !string.IsNullOrEmpty(cc.Name));
                        // Tag "area" lists all stations. Otherwise the device tree is searched for
                        // tbDepend.id: if id "5" names a node with children A and B, only A and B
                        // are offered. If no node matches, the whole device list is returned.
                        case OBJ_TARGET_TYPE.TO_ID:
                            if ((this.Tag as String) == "area")
                            {
                                return DataSourceCache.Stations;
                            }

                            var stat = GetTreeItemById(DataSourceCache.Devices, tbDepend.id.ToString());

                            if (stat == null)
                                return DataSourceCache.Devices;

                            return stat.Children;
                    }
                }

                // Reached for any type value the switch does not handle.
                return null;
            }
        }

        /// <summary>
        /// recursion the tree item search by id
        /// </summary>
        private DataTreeItem GetTreeItemById(List<DataTreeItem> items, string id)
        {
            // Depth-first pre-order search that stops at the first match, so a duplicate id deeper
            // or later in the tree is never returned.
            DataTreeItem dataRes = null;
            if (items == null || items.Count == 0)
            {
                return null;
            }
            foreach (var item in items)
            {
                if (item.Id == id)
                {
                    dataRes = item;
                }
                else if (item.Children != null && item.Children.Count > 0)
                {
                    // A null result from a subtree leaves dataRes null, so the loop moves on to
                    // the next sibling.
                    dataRes = GetTreeItemById(item.Children, id);
                }
                if (dataRes != null)
                {
                    break;
                }
            }
            return dataRes;
        }
        /// <summary>
        /// 标题属性
        /// </summary>
        public string ConditionTitle
        {
            get
            {
                // Returns null if the label holds non-string content.
                return FieldLable.Content as string;
            }
            set
            {
                FieldLable.Content = value;
            }
        }

        public JsTargetBase AlarmCondition
        {
            get
            {
                // Null whenever the DataContext is not a JsTargetBase, which makes ItemsSource
                // return null.
                return this.DataContext as JsTargetBase;
            }
        }

        /// <summary>
        /// 是否是区域
        /// </summary>
        public bool IsArea
        {
            get
            {
                return _IsArea;
            }
            set
            {
                // The header is reset on every assignment. Changing IsArea raises no notification,
                // so ItemsSource is not re-read until the next selection or dependency change.
                if (value)
                {
                    mygroupbox.Header = IsFitLanguageService.GetString("LNG_Area");
                }
                else
                {
                    mygroupbox.Header = IsFitLanguageService.GetString("LNG_Device");
                }

                if (_IsArea != value)
                {
                    _IsArea = value;
                }
            }
        }


        /// <summary>
        /// Raised only with the name "ItemsSource" in this class.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void OnStackLoaded(object sender, RoutedEventArgs e)
        {
            // Fills the combo box with the custom display names of OBJ_TARGET_TYPE when the
            // control loads.
            this.AreaCombobox.ItemsSource = ReflexHelper.GetEnumCustomNames(typeof(OBJ_TARGET_TYPE));
        }

        private void AreaCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A new target type changes which list ItemsSource returns, so bindings are told to
            // re-read it.
            if (null != PropertyChanged)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ItemsSource"));
        }
        /// <summary>
        /// 隐藏条件控件方法
        /// </summary>
        public void HideCondition()
        {
            // Only the label and combo box collapse; the group box stays visible.
            this.FieldLable.Visibility = System.Windows.Visibility.Collapsed;
            this.AreaCombobox.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// 显示条件控件方法
        /// </summary>
        public void ShowCondition()
        {
            this.FieldLable.Visibility = System.Windows.Visibility.Visible;
            this.AreaCombobox.Visibility = System.Windows.Visibility.Visible;
        }

        private void AreaConditionCombobox_id_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

        }
    }


    /// <summary>
    /// Converts a target type to a selectable list for bindings; the string parameter "area"
    /// selects area mode.
    /// </summary>
    public class AreaItemsConverter : System.Windows.Data.IValueConverter
    {

        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is DorreVo.jsObj.OBJ_TARGET_TYPE)
            {
                var v = (DorreVo.jsObj.OBJ_TARGET_TYPE)value;
                // Only the exact string "area" selects area mode; null or any other parameter
                // means device mode.
                bool isArea = "area".Equals(parameter);


                switch (v)
                {
                    case OBJ_TARGET_TYPE.TO_ALL:
                        return null;
                    case OBJ_TARGET_TYPE.TO_ALL_BY_CATALOG:
                        return TemplatesManager.Instance.Items.Where(cc => cc.Type == FenroRen.Template.Model.TEMPLATETYPE.AREA == isArea && !string.IsNullOrEmpty(cc.Catalog)).Select(cc => cc.Catalog).Distinct();
                    case OBJ_TARGET_TYPE.TO_ALL_BY_TEMPLATE:
                        return TemplatesManager.Instance.Items.Where(cc => cc.Type == TEMPLATETYPE.AREA == isArea && !string.IsNullOrEmpty(cc.Name));
                    case OBJ_TARGET_TYPE.TO_ID:
                        // Keeps object views whose model template type matches the mode: AREA
                        // templates in area mode, all others in device mode.
                        return ObjCfgManager.Instance.ObjWorthViews.Where(cc => cc.Model.Template.Type == FenroRen.Template.Model.TEMPLATETYPE.AREA == isArea);
                }
            }

            // Also returned for null or non-enum values.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way converter; the source is never updated.
            return null;
        }

        #endregion
    }
}
