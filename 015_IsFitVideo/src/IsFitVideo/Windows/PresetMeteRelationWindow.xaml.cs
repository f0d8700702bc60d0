/*
 * Edits the links between one camera preset and devices or instruments. Init splits the incoming
 * relations into device-only rows (listObj) and instrument rows (listMete), binds them to two
 * grids, and offers the station above the camera's device as the device choice. The add buttons
 * append rows that copy the preset fields from relation, and the delete buttons remove the row
 * behind the clicked button. The caller reads the merged result through GetSelectRelation.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenroRen.ObjM.JsObj;
using SolteVan.Ctrl;
using FenroRen.Cache;
using FenroRen.ObjM.VM;

namespace IsFitVideo.Windows
{
    /// <summary>
    /// PresetMeteRelationWindow.xaml
    /// </summary>
    public partial class PresetMeteRelationWindow : IsFitWindow
    {
        /// <summary>
        /// Template row for this preset: its camera, preset, name and ids are copied into every row
        /// added here.
        /// </summary>
        private JsVideoRelation relation;
        public ObservableCollectionEx<JsVideoRelation> listMete;
        public ObservableCollectionEx<JsVideoRelation> listObj;
        public PresetMeteRelationWindow(List<JsVideoRelation> listRelation,JsVideoRelation _relation)
        {
            InitializeComponent();
            relation = _relation;
            Init(listRelation);
        }

        private void Init(List<JsVideoRelation> listRelation)
        {
            listMete = new ObservableCollectionEx<JsVideoRelation>();
            listObj = new ObservableCollectionEx<JsVideoRelation>();
            foreach(var item in listRelation)
            {
                // A row counts as an instrument link only when objId is not "-1" and meteId is not
                // -1. Anything else goes to listObj, including a row with objId "-1" and a real
                // meteId.
                if(item.objId!="-1" &&item.meteId!=-1)
                {
                    listMete.Add(item);
                }
                else
                {
                    listObj.Add(item);
                }
            }
            dgListObj.ItemsSource = listObj;
            dgListMete.ItemsSource = listMete;
            List<DataTreeItem> listData = new List<DataTreeItem>();

            // The device is looked up by the camera id in the cached device list. If it is not
            // found, or it has no station above it, the device combo gets no items.
            var device = DataSourceCache.FindItem(DataSourceCache.Devices,relation.cameraId);
            if(device!=null)
            {
                //添加站点机
                var station = FindStation(device);
                if(station!=null)
                {
                    listData.Add(station);
                    cbDeviceSelect.ItemsSource = listData;
                }
            }
        }

        /// <summary>
        /// 找到模板为站点机的父节点
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private DataTreeItem FindStation(DataTreeItem item)
        {
            // Walks up the Parent chain and returns the first item whose view-model template is a
            // station, or null once it passes the root.
            if(item!=null)
            {
                var vm = item.ObjSource as ObjMonitoredVM;
                if(FenroRen.Template.Extend.ObjTemplateEx.IsStation(vm.Model.Template))
                {
                    return item;
                }
                else
                {
                    return FindStation(item.Parent);
                }

            }
            return null;
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        public ObservableCollectionEx<JsVideoRelation> GetSelectRelation()
        {
            // listRe is listObj itself, not a copy, so this adds the instrument rows into listObj,
            // and each further call adds them again.
            ObservableCollectionEx<JsVideoRelation> listRe = listObj;
            foreach (var item in listMete)
            {
                listRe.Add(item);
            }
            return listRe;
        }

        /// <summary>
        /// Choosing a device fills the instrument combo with that device's view-model Metes.
        /// </summary>
        private void cbDeviceSelect_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var item=cbDeviceSelect.SelectedItem as DataTreeItem;
            var vm = item.ObjSource as ObjMonitoredVM;
            
            //找到该模板下的仪器
            cbMeteSelect.ItemsSource = vm.Model.Metes;

        }

        private void AddMete_Click(object sender, RoutedEventArgs e)
        {
            // Switches to the instrument tab before the selection is checked, so the tab changes
            // even when no instrument is selected.
            tcontrol.SelectedIndex = 1;

            var meteinstance = cbMeteSelect.SelectedItem as FenroRen.ObjM.Model.MeteInstance;
            //检查是否已经在列表里 每个相机对于仪器点不能有单独一个点位
            if(meteinstance!=null)
            {
                bool exsit = false;
                foreach(var item in listMete)
                {
                    // A duplicate means the same object id and the same numeric instrument id;
                    // int.Parse throws if the instance Id is not an integer.
                    if(item.objId==meteinstance.Obj.Id && item.meteId==int.Parse(meteinstance.Id))
                    {
                        exsit = true;
                        break;
                    }
                }
                if(!exsit)
                {
                    listMete.Add(new JsVideoRelation() 
                    {
                        ObjInstanceId = relation.ObjInstanceId,
                        cameraId = relation.cameraId,
                        name = relation.name,
                        preset = relation.preset,
                        videoMeteId=relation.videoMeteId,
                        objId = meteinstance.Obj.Id,
                        meteId = int.Parse(meteinstance.Id)
                    });
                }
            }
        }

        private void AddDevice_Click(object sender, RoutedEventArgs e)
        {
            // Switches to the device tab before the selection is checked.
            tcontrol.SelectedIndex =0;
            var obj = cbDeviceSelect.SelectedItem as DataTreeItem;
            if(obj!=null)
            {
                bool exsit = false;
                foreach(var item in listObj)
                {
                    // A device row is a duplicate when it has the same objId and meteId -1. The
                    // loop does not break, but the result is the same.
                    if(item.objId==obj.Id && item.meteId==-1)
                    {
                        exsit = true;
                    }
                }
                if(!exsit)
                {
                    listObj.Add(new JsVideoRelation() 
                    {
                        ObjInstanceId = relation.ObjInstanceId,
                        cameraId = relation.cameraId,
                        name = relation.name,
                        preset = relation.preset,
                        videoMeteId=relation.videoMeteId,
                        objId = obj.Id,
                        meteId = -1
                    });
                }
            }
        }

        private void DelObj_Click(object sender, RoutedEventArgs e)
        {
            // Each delete button sits in a grid row, so its DataContext is that row's relation.
            var but = sender as Button;
            var item = but.DataContext as JsVideoRelation;
            if(item!=null)
            {
                listObj.Remove(item);
            }
        }

        private void DelMete_Click(object sender, RoutedEventArgs e)
        {
            var but = sender as Button;
            var item = but.DataContext as JsVideoRelation;
            if (item != null)
            {
                listMete.Remove(item);
            }
        }
    }
}
