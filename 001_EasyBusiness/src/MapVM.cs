/*
 * A base view model for a map screen that pairs a map tree with a canvas whose background is the
 * map picture. The constructor ties commands to handlers. Most handlers are empty virtual methods,
 * and Init, SelectedChange, LoadDeviceItems and SaveMap are meant to be overridden. m_ItemMap is
 * shared state: LoadMap reads its MapPath to paint the canvas and then calls LoadDeviceItems, and
 * SelectMap copies a chosen picture into the images folder and writes both paths back into it.
 * Edit mode is switched by the edit, cancel and save handlers. IsEditable and IsSelectable decide
 * whether a drag over the canvas is accepted.
 */
using FenroRen.Cache;
using ICSharpCode.Core.Presentation;
using ICSharpCode.Core;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Threading;
using System.Collections;

using Path = System.IO.Path;
using ICommand = System.Windows.Input.ICommand;

using Microsoft.Win32;
using SolteVan.Ctrl;
using SolteVan.Windows;
using FenroRen.User.Mananager;
using FenroRen.User.Mananger;
using IsFitDomain.Common;
using static TelsaFen.Common.ClientCache;
using TelsaFen.Common;


using Point = System.Windows.Point;
using Image = System.Windows.Controls.Image;
using UserControl = System.Windows.Controls.UserControl;
using Form = System.Windows.Forms.Application;

namespace EasyBusiness
{
    public class MapVM:ObservableObject
    {
        #region  界面控件属性 
        /// <summary>
        /// Pointer position field for subclasses. It is never set in this class.
        /// </summary>
        public System.Windows.Point mousePoint;
        /// <summary>
        /// The map being shown. LoadMap needs it to be non-null, while SelectMap checks for null
        /// before using it.
        /// </summary>
        public ItemMap m_ItemMap;
        public bool toolbarIsNeeded { get; set; }
        /// <summary>
        /// Add-in tree path that ToolBarService builds the toolbar from.
        /// </summary>
        private string m_path = "/SharpDevelop/Workbench/EasyBusiness/Toolbar";
        private ToolBar toolbar;
        public object mouseCtrl{ get; set; } 

        public MapTreeCtrl mapTreeCtrl { get { return mCtrl; } }
        private MapTreeCtrl mCtrl=new MapTreeCtrl();


        public FlatMapCtrl flatMapCtrl { get { return fCtrl; } }
        private FlatMapCtrl fCtrl = new FlatMapCtrl();
       
        /// <summary>
        /// Shortcut to the canvas inside flatMapCtrl that shows the map background and the placed
        /// elements.
        /// </summary>
        public Canvas Canvas1 { get { return flatMapCtrl.canvas1; } }

        private List<DataTreeItem> m_DataTreeItems;
        private DataTreeItem m_SelectDataTreeItem;
        /// <summary>
        /// The getter creates an empty list on first read. The setter raises the change
        /// notification even when it is given the same list.
        /// </summary>
        public List<DataTreeItem> DataTreeItems
        {
            get
            {
                if (m_DataTreeItems == null)
                {
                    m_DataTreeItems = new List<DataTreeItem>();
                }
                return m_DataTreeItems;
            }
            set
            {
                if (m_DataTreeItems != value)
                {
                    m_DataTreeItems = value;
                }
                this.RaisePropertyChanged("DataTreeItems");
            }
        }
        /// <summary>
        /// Raises no change notification. LoadMap reads Name from it, so it must be set before a
        /// map is shown.
        /// </summary>
        public DataTreeItem SelectDataTreeItem
        {
            get
            {
                return m_SelectDataTreeItem;
            }
            set
            {
                if (m_SelectDataTreeItem != value)
                {
                    m_SelectDataTreeItem = value;
                }
            }
        }




        #endregion
        #region  事件状态
        private bool m_IsMouseDown;
        private bool m_IsEditable;

        private bool m_IsSelectable;
        #endregion
        #region  公共命令
        /// <summary>
        /// Assigns every command before calling the virtual Init. An override of Init therefore
        /// runs before the derived constructor body and should not depend on fields that
        /// constructor sets. The search handler is attached last.
        /// </summary>
        public MapVM()
        {
            #region 地图树
            this.DataTreeItems = DataSourceCache.Areas;
            LoadedCmd = new RelayCommand<ExCommandParameter>(UserControl_Loaded);
            // The handlers cast the event arguments with as, so an argument of the wrong type
            // reaches them as null.
            objTreeMouseMove = new RelayCommand<ExCommandParameter>(x=>objTree_MouseMove(x.Sender,x.Args as MouseEventArgs));
            this.searchBox_ConfirmSelected = new RelayCommand<ExCommandParameter>(searchBox_ConfirmSelectedFunc);
            SelectionChangedCmd = new RelayCommand<ExCommandParameter>(objTree_SelectionChanged);
            FMouseDownCmd = new RelayCommand<ExCommandParameter>(
                            x=>FlatMapCtrl_MouseDown(x.Sender, x.Args as MouseButtonEventArgs)
                            );
            canvas1_MouseRightButtonUp = new RelayCommand<ExCommandParameter>(x=>canvas1_MouseRightButtonUp_Click(x.Sender,x.Args as MouseButtonEventArgs));


            ContainerContentControl_KeyDown = new RelayCommand<ExCommandParameter>(x=>ContainerContentControl_KeyDown_Press(x.Sender,x.Args as KeyEventArgs));
            ContainerContentControl_KeyUp = new RelayCommand<ExCommandParameter>(x =>ContainerContentControl_KeyUp_Press(x.Sender,x.Args as KeyEventArgs));

            FMouseMoveCmd = new RelayCommand<ExCommandParameter>(x=>FlatMapCtrl_MouseMove(x.Sender,x.Args as MouseEventArgs));
            FMouseUpCmd = new RelayCommand<ExCommandParameter>(x=>FlatMapCtrl_MouseUp(x.Sender,x.Args as MouseEventArgs));


            DragEnterCmd = new RelayCommand<ExCommandParameter>(x=>canvas1_DragEnter(x.Sender, x.Args as DragEventArgs));
            DropCmd = new RelayCommand<ExCommandParameter>(x=>canvas1_Drop(x.Sender, x.Args as DragEventArgs));

            
            objTreeRefleshCmd = new RelayCommand<ExCommandParameter>(x=>objTreeReflashCmd_Click(x.Sender,x.Args as DragEventArgs));
            #endregion

            #region 按钮状态状态
            btnEditCmd = new RelayCommand(btnEdit_Click);
            btnCancelEditCmd = new RelayCommand(btnCancelEdit_Click);
            btnChangeMapPicCmd = new RelayCommand(ChangeMapPic_Click);
            btnSaveEditPanelCmd = new RelayCommand(SaveEditPanel_Click);
            ChkboxCmd = new RelayCommand<ExCommandParameter>(ChkboxCmd_Click);


            var isSuperAdmin = UserInfoManager.Instance.IsSuperAdmin;
            //入口
            this.Init();

            // The search box calls OnSearchTreeItemFunc to get its candidate list.
            this.mapTreeCtrl.searchBox.SearchHanlder = new Func<string, System.Collections.IList>(OnSearchTreeItemFunc);
            #endregion
        }
        #endregion      
      

        /// <summary>
        /// The base returns null. Subclasses supply the matching items.
        /// </summary>
        public virtual System.Collections.IList OnSearchTreeItemFunc(string codeOrName)
        {
            return null;
        }
        #region  界面控件事件
        public virtual void searchBox_ConfirmSelectedFunc(ExCommandParameter para)
        {
            SearchBox searchbox = para.Sender as SearchBox;
            if (searchbox != null)
            {
                DataTreeItem data = searchbox.SelectItem as DataTreeItem;
                if (data != null)
                {
                    // Selects the tree item chosen in the search box, if it is a DataTreeItem.
                    this.mapTreeCtrl.objTree.SelectNode(data);
                }
            }
        }


        #region  切换的命令按钮状态代码块
        //编辑  
        public  virtual void btnEdit_Click()
        {
            // Enters edit mode: turns off viewbox scaling, swaps the edit and cancel panels, dims
            // the canvas, and enables the picture and save buttons. btnCancelEdit_Click reverses
            // each of these steps.
            this.flatMapCtrl.IsViewboxEnabled = false;
            this.mapTreeCtrl.showEditPanel_A.Visibility = Visibility.Hidden;
            this.mapTreeCtrl.CancelEditPanel.Visibility = Visibility.Visible;
            this.IsEditable = true;
            this.Canvas1.Opacity = 0.9;
            this.mapTreeCtrl.ChangeMapPicIsenable = true;
            this.mapTreeCtrl.SaveEditPanelIsenable = true;

        }


        /// <summary>
        /// false hides the camera checkbox and true shows it.
        /// </summary>
        public void SetCheckBoxVisible(bool setvalue)
        {
            bool isvisible = true;
            bool isdonnvisible = false;
            if (setvalue == isdonnvisible)
            {
                this.flatMapCtrl.ckbCamera.Visibility = Visibility.Hidden;
            }
            else if (setvalue == isvisible)
            {
                this.flatMapCtrl.ckbCamera.Visibility = Visibility.Visible;
            }
        }
        //取消
        public virtual void btnCancelEdit_Click()
        {
            this.flatMapCtrl.IsViewboxEnabled = true;
            this.mapTreeCtrl.showEditPanel_A.Visibility = Visibility.Visible;
            this.mapTreeCtrl.CancelEditPanel.Visibility = Visibility.Hidden;
            this.IsEditable = false;
            this.Canvas1.Opacity = 1;
            this.mapTreeCtrl.ChangeMapPicIsenable = false;
            this.mapTreeCtrl.SaveEditPanelIsenable = false;
        }
        private void ChangeMapPic_Click()
        {
            SelectMap();
        }
        /// <summary>
        /// Calls the subclass SaveMap first, then goes back to view mode through
        /// btnCancelEdit_Click.
        /// </summary>
        public virtual void SaveEditPanel_Click()
        {
            SaveMap();
            Canvas1.Opacity = 1;
            btnCancelEdit_Click();
            this.mapTreeCtrl.ChangeMapPicIsenable = false;
            this.mapTreeCtrl.SaveEditPanelIsenable = false;
        }
        
        #endregion


        public virtual  void objTreeReflashCmd_Click(object sender, DragEventArgs e)
        {
          
        }
        //关联摄像头按钮方法 
        public virtual void  ChkboxCmd_Click(ExCommandParameter para)
        {
           
        }

        /// <summary>
        /// Called from the base constructor, before any derived constructor body runs.
        /// </summary>
        public virtual void Init()
        {
        }

        #endregion
        #region  界面命令
        private void UserControl_Loaded(ExCommandParameter para)
        {
            // Builds the toolbar once, and only when toolbarIsNeeded is already true by the time
            // the view loads.
            if (toolbar == null&&toolbarIsNeeded)
            {
                // The command parameter must be the DockPanel that will hold the toolbar.
                DockPanel dockPanel = para.Parameter as DockPanel;
                toolbar = ToolBarService.CreateToolBar(flatMapCtrl, this, m_path);
                toolbar.SetResourceReference(FrameworkElement.StyleProperty, "DefualtToolBar");
                toolbar.VerticalAlignment = VerticalAlignment.Top;
                dockPanel.Children.Add(toolbar);
            }
        } 

        #region 界面属性
        public bool IsMouseDown
        {
            get
            {
                return this.m_IsMouseDown;
            }
            set
            {
                this.m_IsMouseDown = value;
            }
        }

        public bool IsEditable
        {
            get
            {
                return this.m_IsEditable;
            }
            set
            {
                this.m_IsEditable = value;
            }
        }

        public bool IsSelectable
        {
            get
            {
                return this.m_IsSelectable;
            }
            set
            {
                this.m_IsSelectable = value;
            }
        }

        public virtual void FlatMapCtrl_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        public virtual void canvas1_MouseRightButtonUp_Click(object sender, MouseButtonEventArgs e)
        {
           
        }

        public virtual void ContainerContentControl_KeyDown_Press(object sender, KeyEventArgs e)
        {

        }

        public  virtual void ContainerContentControl_KeyUp_Press(object sender, KeyEventArgs e)
        {

        }

        public virtual void FlatMapCtrl_MouseMove(object sender, MouseEventArgs e)
        { 
            
        }

        public virtual  void FlatMapCtrl_MouseUp(object sender, MouseEventArgs e)
        {
//鼠标是否处于按下状态。
            if (IsMouseDown)
            {
                // The base class only clears the flag. Subclasses set it when a press begins.
                IsMouseDown = false;
            }
              
        }
        public void canvas1_DragEnter(object sender, DragEventArgs e)
        {
            // Shows the Move effect only in edit or select mode. Otherwise the effect set by WPF
            // is left unchanged.
            if (IsEditable || IsSelectable)
            {
                e.Effects = DragDropEffects.Move;
            }

        }
        public virtual void canvas1_Drop(object sender, DragEventArgs e)
        {
           
        }
        #endregion

        #region  界面方法
        //地图树 的选中状态  判定树的类型等
        public virtual void objTree_SelectionChanged(ExCommandParameter para)
        {
            // Anything that is not a DataTreeItem reaches SelectedChange as null.
            DataTreeItem sleItem =para.Parameter as DataTreeItem;
            SelectedChange(sleItem);
        }


        public virtual void SelectedChange(DataTreeItem item)
        {

        }

        //地图树拖动操作  
        private void objTree_MouseMove(object sender, MouseEventArgs e)
        {
            // Dragging uses the tree's selected item, not the node under the pointer.
            DataTreeItem dataTree = mapTreeCtrl.objTree.SelectedItem as DataTreeItem;
            try
            {
                if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed && dataTree != null)
                {
                    // Blocks until the drop ends. The DataTreeItem itself is the drag data, with a
                    // Copy effect.
                    System.Windows.DragDrop.DoDragDrop(mapTreeCtrl.objTree, dataTree, System.Windows.DragDropEffects.Copy);
                }
            }
            catch (Exception error)
            {
                throw error;
            }
        }

        public void LoadMap()
        {
            // An empty path and a missing file both clear the background and show a tip naming
            // SelectDataTreeItem. Either way, LoadDeviceItems runs afterwards.
            if (m_ItemMap.MapPath.Length > 0)
            {
                if (File.Exists(m_ItemMap.MapPath))
                {
                    try
                    {
                        ChangeBackground(m_ItemMap.MapPath);
                    }
                    catch (Exception error)
                    {
                        // A failure to load the picture is only logged, and device items still
                        // load.
                        LoggingService.Error(error);
                    }
                }
                else
                {
                    Canvas1.Background = null;
                    UIExtend.Tips(string.Format(" {0}, Map is empty", this.m_SelectDataTreeItem.Name));
                    LoggingService.Warn(string.Format("the path of office {0} is not exists", this.SelectDataTreeItem.Name));
                }
            }
            else
            {
                Canvas1.Background = null;
                UIExtend.Tips(string.Format("{0},  Map is empty", this.m_SelectDataTreeItem.Name));
                LoggingService.Warn(string.Format("the path of office{0} is empty", this.SelectDataTreeItem.Name));
            }
            LoadDeviceItems();
        }

        public  virtual void LoadDeviceItems()
        {

        }

        /// <summary>
        /// Paints the canvas with the picture at strUrl and sizes the canvas to match it. Any
        /// failure is swallowed, leaving the background cleared.
        /// </summary>
        public void ChangeBackground(string strUrl)
        {
            if (!string.IsNullOrEmpty(strUrl))
            {
                BitmapImage bmp = null;
                try
                {
                    Canvas1.Background = null;
                    // Images are cached by path, so the file is read from disk only once per path.
                    bmp = ImageSourceCache.Get(strUrl);
                    if (bmp == null)
                    {
                        using (var stream = new FileStream(strUrl, FileMode.Open, FileAccess.Read))
                        {//改变路径时调用该方法直接释放了打开的地图文件
                            bmp = new BitmapImage();

                            bmp.BeginInit();

                            // OnLoad reads the whole picture while the stream is open, so the
                            // bitmap still works after the using block closes the file.
                            bmp.CacheOption = BitmapCacheOption.OnLoad;

                            bmp.StreamSource = stream;

                            bmp.EndInit();
                        }
                        ImageSourceCache.Add(strUrl, bmp);
                    }

                    Uri uri = new Uri(strUrl, UriKind.RelativeOrAbsolute);
                    ImageBrush imgBrush = new ImageBrush();
                    imgBrush.ImageSource = bmp;
                    imgBrush.Stretch = System.Windows.Media.Stretch.None;
                    // The canvas takes the picture's size in device-independent units. With
                    // Stretch None the picture is drawn unscaled.
                    Canvas1.Height = imgBrush.ImageSource.Height;
                    Canvas1.Width = imgBrush.ImageSource.Width;
                    Canvas1.Background = imgBrush;
                    // Freezing makes the cached bitmap read-only, so the same instance can be used
                    // again on later calls.
                    if (bmp != null && bmp.CanFreeze)
                    {
                        bmp.Freeze(); 
                    }
                }

                catch
                {
                    bmp = null;
                }
            }
            else
            {
                Canvas1.Background = null;
            }
        }

        /// <summary>
        /// 选择地图
        /// </summary>
        internal void SelectMap()
        {
            // Lets the user pick a picture, copies it into the application's images folder, shows
            // it, and writes both paths into m_ItemMap.
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Title = "选择地图";
            dlg.DefaultExt = ".png";
            dlg.Filter = IsFitLanguageService.GetString("LNG_CustomKey2436");
            if (dlg.ShowDialog() == true)
            {
                string filePath = dlg.FileName;
                try
                {
                    //拷贝文件时判断原路径是否为正确目录下
                    string path = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath+"\\images", new FileInfo(filePath).Name);
                    // A file already in the images folder under the same name is used where it is,
                    // with no copy.
                    if (path != filePath)
                    {
                        //判断是否有在相同的地图
                        if (System.IO.File.Exists(path))
                        {
                            // If the user cancels, nothing changes. Any other answer uses the
                            // existing file and leaves it unchanged, without copying over it.
                            if (MsgBox.Question("已经存在同名地图文件，是否使用已有的地图文件？若否，请更换地图名称，重新选择。") == System.Windows.MessageBoxResult.Cancel)
                            {
                                return;
                            }
                        }
                        else
                        {
                            System.IO.File.Copy(filePath, path);
                        }
                    }
                    ChangeBackground(path);
                    if (this.m_ItemMap != null)
                    {
                        this.m_ItemMap.MapPath = path;
                        // Strips BaseDirectory to get the relative form. For example,
                        // "C:\App\images\a.png" becomes "images\a.png", and the RealPath setter
                        // then rebuilds the same absolute MapPath.
                        this.m_ItemMap.RealPath = path.Replace(AppDomain.CurrentDomain.BaseDirectory, "");
                    } 
                }
                catch (Exception err)
                {
                    // Copy or load errors are shown to the user, and m_ItemMap keeps its old
                    // paths.
                    MsgBox.Error(err.Message);
                    return;
                }
            }
        }

        /// <summary>
        /// Subclasses persist the map here. The base class does nothing.
        /// </summary>
        public virtual  void SaveMap()
        {
           
        }

        /// <summary>
        /// Removes only the visual element from the canvas. Any entry in m_ItemMap is left as it
        /// is.
        /// </summary>
        public virtual void Delete(FrameworkElement element)
        {
            Canvas1.Children.Remove(element);
        }


        /// <summary>
        /// Commands that the view binds to. Each one is assigned in the constructor except
        /// OnSearchTreeItem.
        /// </summary>
        public ICommand LoadedCmd { get; set; }

        public ICommand objTreeMouseMove { get; set; }

        public ICommand SelectionChangedCmd { get; set; }

        public ICommand ChkboxCmd { get; set; }

        public ICommand FMouseDownCmd { get; set; }

        public ICommand FMouseMoveCmd { get; set; }

        public ICommand FMouseUpCmd { get; set; }

        public ICommand DragEnterCmd { get; set; }

        public ICommand DropCmd { get; set; }

        public ICommand btnEditCmd { get; set; }

        public ICommand btnCancelEditCmd { get; set; }

        public ICommand btnChangeMapPicCmd { get; set; }

        public ICommand btnSaveEditPanelCmd { get; set; }

        public ICommand objTreeRefleshCmd { get; set; }

        public ICommand OnSearchTreeItem { get; set; }


        public ICommand searchBox_ConfirmSelected { get; set; }

        public ICommand canvas1_MouseRightButtonUp { get; set; }

        public ICommand ContainerContentControl_KeyDown{ get; set; }

        public ICommand ContainerContentControl_KeyUp { get; set; }

     
        #endregion

        #endregion
    }
}
