/*
 * Holds a map picture and the points placed on it for one tree node, and saves them to the server
 * as JSON. ItemMap keeps the node, the local and relative image paths, and the record id that
 * comes back from the server. SceneItemMap links SceneItemPoint entries to Scene objects.
 * SubItemMap links device tree items to canvas coordinates. Each SetMemento calls Save and, once
 * the save succeeds, adds the map to MapsManager. RealPath is the path stored in JSON, and setting
 * it rebuilds MapPath, so a map read back from JSON gets its absolute image path again.
 */
using ICSharpCode.Core.Presentation;
using FenroRen.Cache;
using FenroRen.Files;
using FenroRen.User.jsObj;
using FenroRen.User.Mananager;
using TelsaFen.Common;
using SolteVan.Ctrl;
using SolteVan.Windows;
using IsFitDomain.Interface;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Windows.Threading;
using System.Collections;
using System.Linq;
using ICSharpCode.Core;

using Path = System.IO.Path;
using Point = System.Windows.Point;
using Image = System.Windows.Controls.Image;
using Form = System.Windows.Forms.Application;
namespace EasyBusiness
{
    public abstract class ItemMap
    {
        /// <summary>
        /// The node this map belongs to. Subclasses read its Id and Name to build the key they save
        /// under.
        /// </summary>
        private DataTreeItem m_TreeItem;
        /// <summary>
        /// Image path relative to the application base directory, or the server path set by
        /// UploadFile. This is the path that gets written to JSON.
        /// </summary>
        internal string m_RealPath = string.Empty;
        /// <summary>
        /// The MapPath that was current at the last Init or successful Save. UploadFile compares
        /// against it to tell whether the picture changed.
        /// </summary>
        internal string m_tempPath = string.Empty;
        internal string m_MapPath = "images\\Background.png";
        /// <summary>
        /// Server record id. "0" until a Save succeeds and stores the id the server returns.
        /// </summary>
        private string m_id = "0";

        public ItemMap(DataTreeItem item)
        {
            this.m_TreeItem = item;
        }

        private string DownLoadImg(string fileUrl)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(fileUrl))
            {
                string fileName = Path.GetFileName(fileUrl);
                string dic = Path.GetDirectoryName(fileUrl).Replace("\\upload", "");
                string filePath = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "images"), fileName);
                result = filePath;
                if (!File.Exists(filePath))
                {
                    FilesManager.Instance.DownloadFile(dic, fileName, filePath);
                }
            }

            return result;
        }

        /// <summary>
        /// Kept out of JSON. The setter only stores the value and raises no change notification.
        /// </summary>
        [JsonIgnore]
        public string id
        {
            get { return this.m_id; }
            set
            {
                if (m_id != value)
                {
                    this.m_id = value;
                }
            }
        }
        //上传文件到服务器
        private void UploadFile(ProgressInfo pInfo)
        {

            
            string uploadPath = Path.Combine("images", "LocalMap");

            // Uploads only when the picture changed since the last Init or Save and the local file
            // exists. The field is set directly so that MapPath is not rebuilt from the server
            // path.
            if (m_tempPath != m_MapPath)
            {
                if (File.Exists(m_MapPath))
                {
                    pInfo.Message = IsFitLanguageService.GetString("LNG_CustomKey2439");
                    string serverPath = FilesManager.Instance.UploadFile(m_MapPath, uploadPath);
                    this.m_RealPath = serverPath;
                }

            }
        }



        /// <summary>
        /// Serializes obj to JSON and stores it on the server under type and name, showing a
        /// progress box while it runs. Returns true only if the server returned a record.
        /// </summary>
        public bool Save(object obj, string type,string name)
        {
            ProgressInfo pi = new ProgressInfo();
            pi.Message = IsFitLanguageService.GetString("LNG_CustomKey2439");
            bool bResult = false;
            // bResult can only be true if ProgressBox.Show has run this delegate before it
            // returns.
            ProgressBox.Show(pi, (ProgressInfo progressInfo) =>
            {
                progressInfo.Message = "正在保存本地图片详细信息...";
                // The current id is sent with the record. It is "0" on first save; after that the
                // id returned by the server is used.
                JsUserParam jsuser= UserManager.Instance.SetUserParam(new JsUserParam("0", type, name, this.id, SerializableObject.ToJsonString(obj)), "-1");
                if (jsuser!=null)
                {
                    this.id = jsuser.ObjInstanceId;
                    // Makes the current picture the saved baseline, so UploadFile will not send it
                    // again.
                    m_tempPath = m_MapPath;
                    bResult = true;
                }
            });
            return bResult;
        }

        /// <summary>
        /// Call after loading a map so the picture it already has is not treated as changed.
        /// </summary>
        public void Init()
        {
           m_tempPath=m_MapPath;
        }

        [JsonIgnore]
        public DataTreeItem TreeItem
        {
            get { return this.m_TreeItem; }
            set { this.m_TreeItem = value; }
        }

        /// <summary>
        /// When the value changes, also sets MapPath to BaseDirectory joined with it. For example,
        /// "images\a.png" becomes "&lt;BaseDirectory&gt;\images\a.png". A rooted value is kept as
        /// it is, because Path.Combine returns the second path unchanged when it is rooted.
        /// </summary>
        public string RealPath
        {
            get
            {
                return m_RealPath;
            }
            set
            {
                if (this.m_RealPath != value)
                {
                    m_RealPath = value;
                    this.MapPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, value);
                }
            }
        }

        /// <summary>
        /// Absolute local image path. It is kept out of JSON because RealPath rebuilds it.
        /// </summary>
        [JsonIgnore]
        public string MapPath
        {
            get { return this.m_MapPath; }
            set
            {
                if (m_MapPath != value)
                {
                    m_MapPath = value;
                }
            }
        }
        /// <summary>
        /// Subclasses save the map here and register it with MapsManager.
        /// </summary>
        public abstract void SetMemento();
        /// <summary>
        /// Serialized in place of TreeItem. Subclasses find the tree node again from this id in
        /// their setter.
        /// </summary>
        public abstract string DataTreeItemID { get; set; }

        /// <summary>
        /// 用递归的方式查询出树节点
        /// </summary>
        /// <param name="id"></param>
        /// <param name="Devices"></param>
        /// <returns></returns>
        public DataTreeItem FindDataTreeItem(string id, IList<DataTreeItem> Devices)
        {
            // Depth-first and pre-order, so the first node whose Id matches wins. Returns null
            // when nothing matches or the list is empty. Every node it reaches must have a
            // non-null Children.
            foreach (var model in Devices)
            {
                if (model.Id == id)
                {
                    return model;
                }
                else if (model.Children.Count > 0)
                {
                    var rs = FindDataTreeItem(id, model.Children);
                    if (rs != null)
                        return rs;
                }
            }
            return null;
            
        }
    }

    public class SceneItemMap : ItemMap
    {
        private ObservableCollection<SceneItemPoint> m_ItemPoints;
        /// <summary>
        /// One entry per scene. The key is the Scene object and the value holds its position and
        /// size.
        /// </summary>
        private Dictionary<Scene, SceneItemPoint> m_ItemLocation = new Dictionary<Scene, SceneItemPoint>();

        public SceneItemMap(DataTreeItem item)
            : base(item)
        {

        }

        public override string DataTreeItemID
        {
            get
            {
                if (this.TreeItem != null)
                    return this.TreeItem.Id;
                return string.Empty;
            }
            set
            {
                // Looks the id up in DataSourceCache.Areas. TreeItem becomes null if no node
                // matches.
                this.TreeItem = base.FindDataTreeItem(value, DataSourceCache.Areas);
            }
        }

        [JsonIgnore]
        public Dictionary<Scene, SceneItemPoint> ItemLocation
        {
            get { return this.m_ItemLocation; }
        }

        /// <summary>
        /// The getter rebuilds the same collection instance from ItemLocation on every read. Items
        /// added straight to the returned collection are lost on the next read.
        /// </summary>
        public ObservableCollection<SceneItemPoint> ItemPoints
        {
            get
            {
                if (m_ItemPoints == null)
                {
                    m_ItemPoints = new ObservableCollection<SceneItemPoint>();
                }
                this.m_ItemPoints.Clear();
                foreach (var item in m_ItemLocation)
                {
                    m_ItemPoints.Add(item.Value);
                }

                return m_ItemPoints;
            }
            set
            {
                if (value != null)
                {
                    m_ItemPoints = value;
                    foreach (var item in this.m_ItemPoints)
                    {
                        // Skips a point if a scene with the same sceneid is already mapped, so
                        // duplicate ids keep only the first point.
                        if (m_ItemLocation.Keys.Where(x => x.sceneid.ToString() == item.id).Count() == 0)
                        {
                            // Points whose id matches no scene in SceneTreeHelper's tree are not
                            // put into ItemLocation.
                            SceneTree rs = FindDataTreeItem(item.id, SceneTreeHelper.Instance.DataTreeItems);
                            if (rs != null)
                            {
                                m_ItemLocation.Add(rs.Tag as Scene, item);
                            }
                        }
                    }
                }
            }
        }

        #region add 公共方法
        /// <summary>
        /// Same depth-first search as the base method, but it matches the string form of the
        /// Scene's sceneid stored in Tag.
        /// </summary>
        private SceneTree FindDataTreeItem(string id, IList<SceneTree> Devices)
        {
            foreach (var model in Devices)
            {
                if ((model.Tag as Scene).sceneid.ToString() == id)
                {
                    return model;
                }
                else if (model.Children.Count > 0)
                {
                    var rs = FindDataTreeItem(id, model.Children);
                    if (rs != null)
                        return rs;
                }
            }
            return null;
        }
        /// <summary>
        /// Saves under "SceneMaps" with the node Id as the name, so TreeItem must not be null. The
        /// map is added to SceneItemMaps only when FindSubItemMap returns null for this id.
        /// </summary>
        public override void SetMemento()
        {
            if (this.Save(this, "SceneMaps", this.TreeItem.Id))
            {
                if (MapsManager.Instance.FindSubItemMap(this.DataTreeItemID) == null)
                {
                    MapsManager.Instance.SceneItemMaps.Add(this);
                }
            }
        }
        #endregion
    }

    public class SubItemMap : ItemMap
    {
        private ObservableCollection<ItemPoint> m_ItemPoints;
        /// <summary>
        /// Maps each device tree item to its canvas position.
        /// </summary>
        private Dictionary<DataTreeItem, System.Windows.Point> m_ItemLocation = new Dictionary<DataTreeItem, System.Windows.Point>();
        public SubItemMap(DataTreeItem item)
            : base(item)
        {

        }

        public override string DataTreeItemID
        {
            get
            {
                if (this.TreeItem != null)
                    return this.TreeItem.Id;
                return string.Empty;
            }
            set
            {
                // Looks the id up in DataSourceCache.WorthDevices, not in Areas.
                this.TreeItem = FindDataTreeItem(value, DataSourceCache.WorthDevices);
            }
        }


        [JsonIgnore]
        public Dictionary<DataTreeItem, Point> ItemLocation
        {
            get { return this.m_ItemLocation; }
        }

        public ObservableCollection<ItemPoint> ItemPoints
        {
            get
            {
                if (m_ItemPoints == null)
                {
                    m_ItemPoints = new ObservableCollection<ItemPoint>();
                }
                // Rebuilt on each read as new ItemPoint objects, each copying the item's Id and
                // the point's X and Y.
                this.m_ItemPoints.Clear();
                foreach (var item in m_ItemLocation)
                {
                    m_ItemPoints.Add(new ItemPoint()
                    {
                        id = item.Key.Id,
                        x = item.Value.X,
                        y = item.Value.Y
                    });
                }

                return m_ItemPoints;
            }
            set
            {
                if (value != null)
                {
                    m_ItemPoints = value;
                    foreach (var item in this.m_ItemPoints)
                    {
                        // Duplicate ids and ids not found in WorthDevices are left out of
                        // ItemLocation.
                        if (m_ItemLocation.Keys.Where(x => x.Id == item.id).Count() == 0)
                        {
                            DataTreeItem rs = FindDataTreeItem(item.id, DataSourceCache.WorthDevices);
                            if (rs != null)
                            {
                                m_ItemLocation.Add(rs, new Point(item.x, item.y));
                            }
                        }
                    }
                }
            }
        }


        public override void SetMemento()
        {
            // The name combines Id and Name. For example, Id "12" and Name "Lobby" give
            // "12_Lobby".
            if (this.Save(this, "FlatMaps", this.TreeItem.Id + "_" + this.TreeItem.Name))
            {
                if (MapsManager.Instance.FindSubItemMap(this.DataTreeItemID) == null)
                {
                    MapsManager.Instance.SubItemMaps.Add(this);
                }
            }
        }
    }

    /// <summary>
    /// The form a point is stored in: a tree id plus x and y coordinates.
    /// </summary>
    public class ItemPoint
    {
        public string id
        {
            get;
            set;
        }

        public double x
        {
            get;
            set;
        }

        public double y
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Adds the width and height used for scene points.
    /// </summary>
    public class SceneItemPoint : ItemPoint
    {
        public double width
        {
            get;
            set;
        }

        public double height
        {
            get;
            set;
        }
    }
}
