/*
 * Lets the user tick devices in a tree, choose a time range, and query historic alarms for each
 * ticked device, with the combined results shown in a grid along with a count. The tree and the
 * search box both work on the shared DataSourceCache.Devices list, whose check states are reset
 * when the control is built and when QueryObjAlarm preselects a device. DoQueryAlarm gathers the
 * ticked ids by walking the tree. It then calls AlarmManager once per id inside a progress box and
 * appends each result to a static list shared by every instance of the control.
 */
using LanmeRix.ObjM.Model;
using FenroRen.Alarm.JsObj;
using FenroRen.Alarm.Manager;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Media;
using System.Threading.Tasks;
using System;
using FenroRen.Cache;
using TelsaFen.Common;
using IsFitDomain.Interface;
using System.Linq;
using SolteVan.Windows;
using SolteVan.Ctrl;
using GARNOVIA.Common;
using LanmeRix.ObjM.Manager;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.VM;
using SolteVan;
using System.ComponentModel;
namespace LanmeRix.Ctrl.AlarmInquiry
{
  /// <summary>
  /// AlarmInquiryUC.xaml 的交互逻辑
  /// </summary>
  /// 
  [DesignTimeVisible(false)]
  public partial class AlarmInquiryUC
  {
    #region variable
    /// <summary>
    /// Static, so every instance of this control reads and clears the same alarm list.
    /// </summary>
    private static List<JsAlarm> _listAlarm;
    /// <summary>
    /// Ticked device ids gathered by AddList for one query; it is rebuilt on each query and holds
    /// no duplicates.
    /// </summary>
    private List<string> listdeviceid = new List<string>();
    #endregion

    #region initialization
    public AlarmInquiryUC()
    {
      InitializeComponent();
      //告警查询起始时间
      this.BeginTime.SelectTime = DateTime.Now.AddDays(-7);
      this.EndTime.SelectTime = DateTime.Now;

      // Because check states are cleared here, no device is ticked until the user or QueryObjAlarm
      // ticks one.
      DataSourceCache.ClearCheckState(DataSourceCache.Devices);
      this.objTree.DataSource = DataSourceCache.Devices;
      //设置查询框搜索条件，主要为查询对象树
      this.searchBox.SearchHanlder = OnSearchTreeItem;
      this.searchBox.ConfirmSelected += new EventHandler(searchBox_ConfirmSelected);
    }
    #endregion

    #region property
    public static List<JsAlarm> listAlarm
    {
      get
      {
        // Created on first read so callers never see null; if it is set to null, a fresh list
        // replaces it on the next read.
        if (_listAlarm == null)
        {
          _listAlarm = new List<JsAlarm>();
          return _listAlarm;
        }
        else
        {
          return _listAlarm;
        }
      }
      set
      {
        _listAlarm = value;
      }
    }
    #endregion

    #region method
    /// <summary>
    /// 选中节点
    /// </summary>
    public void QueryObjAlarm(string objId)
    {
      if (DataSourceCache.Devices != null)
      {//先清空树上目标节点选择状态
        DataSourceCache.ClearCheckState(DataSourceCache.Devices);
        // If no node in the cached tree has this id, nothing is ticked and no query runs.
        DataTreeItem treeItem = DataSourceCache.FindItem(DataSourceCache.Devices, objId);
        if (treeItem != null)
        {
          treeItem.IsChecked = true;
          //使用异步方法，否则无法查找到控件
          Task.Factory.StartNew(() =>
                                  {
                                    Dispatcher.BeginInvoke(new Action(() =>
                                                                        {
                                                                          this.objTree.SelectNode(treeItem);
                                                                          DoQueryAlarm();
                                                                        }));
                                  });
        }
      }
    }

    #endregion

    #region event
    private void searchBox_ConfirmSelected(object sender, EventArgs e)
    {
      SearchBox searchBox = sender as SearchBox;
      if (searchBox != null)
      {
        DataTreeItem treeItem = searchBox.SelectItem as DataTreeItem;
        if (treeItem != null)
        {
          this.objTree.SelectNode(treeItem);
        }
      }
    }

    /// <summary>
    /// 根据code或name查找对象树
    /// </summary>
    /// <param name="codeOrName"></param>
    /// <returns></returns>
    private System.Collections.IList OnSearchTreeItem(string codeOrName)
    {
      // Null or empty input returns null rather than a list; otherwise surrounding spaces are
      // dropped before matching.
      if (string.IsNullOrEmpty(codeOrName)) return null;
      codeOrName = codeOrName.Trim();
      return DataSourceCache.FindItems(DataSourceCache.Devices, codeOrName);
    }

    // Event Handling
    private void OnInquiry(object sender, RoutedEventArgs e)
    {
      DoQueryAlarm();
    }

    /// <summary>
    /// The order matters: the id list is cleared and refilled by AddList before the progress info
    /// is built, so TotalValue equals the number of ticked devices and each device moves the bar by
    /// one.
    /// </summary>
    private void DoQueryAlarm()
    {
      // The shared list is emptied before the time check, so even a query stopped for a missing
      // time leaves it empty.
      listAlarm.Clear();
      JsonHisAlarmQuery query = new JsonHisAlarmQuery();
      if (this.BeginTime.SelectTime == null || this.EndTime.SelectTime == null)
      {
        MsgBox.Error(IsFitLanguageService.GetString("LNG_QueryTimeIsEmpty"));
        return;
      }
      DateTime begin = this.BeginTime.SelectTime.Value;
      DateTime end = this.EndTime.SelectTime.Value;

      // Both bounds are sent as text in the form yyyy-MM-dd HH:mm:ss on a 24-hour clock, with no
      // time zone.
      query.starttime = begin.ToString(@"yyyy-MM-dd HH:mm:ss");
      query.endtime = end.ToString(@"yyyy-MM-dd HH:mm:ss");
      listdeviceid.Clear();
      alarmDataGridInquiry.ItemsSource = null;
      this.AddList(DataSourceCache.Devices);
      // The measurement id stays "0" for every device; one query object is reused and only devid
      // changes between calls.
      query.meteid = "0";
      var pInfo = new ProgressInfo { Title = IsFitLanguageService.GetString("LNG_HistoryAlarmQuery"), Message = IsFitLanguageService.GetString("LNG_Querying"), TotalValue = listdeviceid.Count };
      ProgressBox.Show(pInfo, p =>
                                {
                                  if (listdeviceid.Count > 0)
                                  {
                                    foreach (var deviceid in listdeviceid)
                                    {
                                      query.devid = deviceid;
                                      List<JsAlarm> lists =
                                        AlarmManager.Instance.
                                          QueryHisAlarm(query);
                                      // A null result is skipped, but the bar still advances for
                                      // that device.
                                      if (lists != null)
                                      {
                                        foreach (var l in lists)
                                        {
                                          listAlarm.Add(l);
                                        }
                                      }
                                      pInfo.IncreaseProgress(1);
                                    }
                                  }
                                });
      // The grid and the count read listAlarm right after ProgressBox.Show returns, so they show
      // whatever the callback has added by then.
      alarmDataGridInquiry.ItemsSource = listAlarm;
      this.tbInquiryRes.Text = listAlarm.Count.ToString();
    }

    /// <summary>
    /// Walks the whole tree depth-first, including the children of unticked nodes, so a ticked
    /// child under an unticked parent is still queried; an id met twice is added once.
    /// </summary>
    void AddList(List<DataTreeItem> treeItems)
    {
      foreach (var item in treeItems)
      {
        if (item.IsChecked)
        {
          if (!listdeviceid.Contains(item.Id))
          {
            listdeviceid.Add(item.Id);
          }
        }
        if (item.Children != null)
        {
          AddList(item.Children);
        }
        else
        {
          continue;
        }
      }
    }

    /// <summary>
    /// 对象选中变换事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void objTree_SelectedItemChanged(object sender, RoutedEventArgs e)
    {

    }

    /// <summary>
    /// 对象树节点选择状态事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void treeNode_click(object sender, RoutedEventArgs e)
    {
      // A sender that is not a CheckBox is ignored, and the node is taken from the check box's
      // DataContext.
      var cb = sender as CheckBox;
      if (cb != null)
      {
        var parent = cb.DataContext as DataTreeItem;
        //设置其父节点状态
        DataSourceCache.SetAssociatedCheckState(parent, false);
      }
    }


    /// <summary>
    /// 向上查找指定类型的元素
    /// </summary>
    /// <typeparam name="T">指定类型</typeparam>
    /// <param name="source">当前元素</param>
    /// <returns>父元素</returns>
    private static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
    {
      // The check compares exact runtime types, so a subclass of T does not match; the method
      // returns null if it reaches the root without a match.
      while (source != null && source.GetType() != typeof(T))
        source = VisualTreeHelper.GetParent(source);
      return source;
    }

    /// <summary>
    /// 刷新树节点状态
    /// </summary>
    /// <param name="treeItem"></param>
    /// <param name="state"></param>
    private void RefreshTreeChildrenCheckState(List<DataTreeItem> treeItems, bool state)
    {
      // Sets every node in the subtree to the given state, depth-first; a null or empty list ends
      // that branch.
      if (treeItems != null && treeItems.Count > 0)
      {
        foreach (DataTreeItem item in treeItems)
        {
          item.IsChecked = state;
          this.RefreshTreeChildrenCheckState(item.Children, state);
        }
      }
    }

    /// <summary>
    /// 刷新树节点状态
    /// </summary>
    /// <param name="treeItem"></param>
    /// <param name="state"></param>
    private void RefreshTreeParentCheckState(DataTreeItem treeItem, bool state)
    {
      if (treeItem != null)
      {
        // Unticking clears every ancestor up to the root. Ticking sets a parent only when all its
        // children are ticked; for example, ticking the last of three siblings ticks the parent,
        // and the same check then repeats one level up.
        if (state == false)
        {
          if (treeItem.Parent != null)
          {
            treeItem.Parent.IsChecked = state;
            //递归
            this.RefreshTreeParentCheckState(treeItem.Parent, state);
          }
        }
        else
        {
          if (treeItem.Parent != null)
          {
            bool allChecked = true;
            foreach (var tree in treeItem.Parent.Children)
            {
              if (tree.IsChecked == false)
              {
                allChecked = false;
                break;
              }
            }
            if (allChecked)
            {
              treeItem.Parent.IsChecked = state;
            }
            //递归
            this.RefreshTreeParentCheckState(treeItem.Parent, state);
          }
        }

      }
    }
    #endregion
  }
}
