/*
 * Keeps one shared registry of drawable control templates and the undo/redo history of the
 * designer canvas. Templates come from reflection: Reg and Load scan an assembly for types that
 * implement ICtrl, and LoadAllControl sorts discovered objects into the base, industry or extend
 * lists. In every list, a later template replaces an earlier one with the same Id. Find looks
 * templates up by Id, and CfgBindingData uses it to configure and apply a control's data binding
 * and then record a snapshot. Undo history rotates at most ten temp files in the application
 * directory among three lists, and Canvas must be set before snapshots can be saved or loaded.
 */
using TelsaFen.Common;
using IsFitDomain.Attribute;
using IsFitDomain.Interface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace DynamicDraw.ComponentsInterface
{
    /// <summary>
    /// 看板控件管理
    /// </summary>
    public class CtrlDrawManager           
    {
        /// <summary>
        /// 缺省最大撤销次数
        /// </summary>
        int _MaxUndo = 10;

        /// <summary>
        /// 撤销列表
        /// </summary>
        List<string> _UnDoStack=new List<string>();

        /// <summary>
        /// 重做列表
        /// </summary>
        List<string> _ReDoStack = new List<string>();

        /// <summary>
        /// 空记录列表
        /// </summary>
        List<string> _EmptyList = new List<string>();

        /// <summary>
        /// 选中站点--用途：选择站点切换背景时的撤销和重做有冲突，为避免冲突才添加了这个循环。
        /// </summary>
        public bool IsSelectStation = false;

        /// <summary>
        /// 撤销和重做的委托声明
        /// </summary>
        public delegate void myDelegate();
        /// <summary>
        /// 撤销和重做的委托实例
        /// </summary>
        public myDelegate mydelegate = null;

        /// <summary>
        /// 控件类
        /// </summary>
        public CtrlDrawManager()
        {
        }

        /// <summary>
        /// 撤销和重做Tmp文件初始化
        /// </summary>
        public void LoadRecentTmpFile()
        {
            string strDirPath = AppDomain.CurrentDomain.BaseDirectory;
            System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(strDirPath);

            //初始化tmp文件集合
            for (int i = 0; i < _MaxUndo; i++)
            {
                // Fills the free pool with one path per undo slot. With _MaxUndo at 10 this gives
                // <base>1tmp.s through <base>10tmp.s, and any of these found on disk below is
                // taken back out of the pool.
                _EmptyList.Add(AppDomain.CurrentDomain.BaseDirectory + (i + 1) + "tmp" + ".s");
            }

            System.IO.FileInfo[] files = dirInfo.GetFiles();
            // Sorts oldest first by last write time, so the undo list ends with the most recent
            // snapshot and latestTmp ends on the newest file.
            Array.Sort<System.IO.FileInfo>(files, (x, y) => { return x.LastWriteTime.CompareTo(y.LastWriteTime); });

            string latestTmp = null;
            foreach (System.IO.FileInfo fi in files)
            {
                // Any file whose name contains "tmp.s" counts as a snapshot and joins the undo
                // list. If it is not one of the pool paths, the Remove below simply finds nothing
                // to take out.
                if (fi.Name.Contains("tmp" + ".s"))
                {
                    _UnDoStack.Add(fi.FullName);
                    _EmptyList.Remove(fi.FullName);
                    latestTmp = fi.FullName;
                }
            }

            // Restores the canvas to the newest snapshot. Nothing is loaded when no snapshot
            // exists or Canvas is still null, so Canvas has to be assigned before this call for
            // the restore to happen.
            if (latestTmp != null && System.IO.File.Exists(latestTmp))
            {
                if (Canvas != null)
                {
                    Canvas.LoadFromTmpFile(latestTmp);
                }
            }
        }

        /// <summary>
        /// 撤销
        /// </summary>
        public void UnDo()
        {
            //需判断是否存在撤销文件
            if (_UnDoStack.Count>=2)
            {
                // The last undo entry is the state now on screen, so at least two entries are
                // needed: the top one moves to the redo list and the one beneath it is loaded.
                // Example: undo [A,B,C] with redo [] becomes undo [A,B] with redo [C], and B is
                // loaded.
                int unDoIndex = _UnDoStack.Count - 1;
                string tmpFileName = _UnDoStack[unDoIndex];
                _ReDoStack.Add(tmpFileName);

                _UnDoStack.RemoveAt(unDoIndex);

                unDoIndex = unDoIndex - 1;
                tmpFileName = _UnDoStack[unDoIndex];

                //line9-2看板设计的时候加读取检查
                if (System.IO.File.Exists(tmpFileName))
                {
                    // The entries have already changed lists at this point, so a missing file or
                    // an unset Canvas only skips the reload.
                    if (Canvas != null)
                    {
                        Canvas.LoadFromTmpFile(tmpFileName);
                    }
                }
            }
        }
        /// <summary>
        /// 重做
        /// </summary>
        public void ReDo()
        {
            //需判断是否存在重做文件
            if (_ReDoStack.Count > 0)
            {
                // Takes the newest redo entry, loads it and pushes it back on top of the undo
                // list, reversing one UnDo. Continuing the UnDo example, redo [C] gives undo
                // [A,B,C] and loads C.
                int unDoIndex = _ReDoStack.Count - 1;
                string tmpFileName = _ReDoStack[unDoIndex];

                _ReDoStack.RemoveAt(_ReDoStack.Count - 1);

                if (System.IO.File.Exists(tmpFileName))
                {
                    if (Canvas != null)
                    {
                        Canvas.LoadFromTmpFile(tmpFileName);
                    }
                }

                // Added whether or not the load happened, so the entry changes lists either way.
                _UnDoStack.Add(tmpFileName);
            }
        }
        
        /// <summary>
        /// 保存TMP文件
        /// </summary>
        public void SaveToTmpFile()
        {
            // mydelegate fires at the start of every call unless IsSelectStation is true,
            // including calls that end up saving nothing.
            if (!IsSelectStation)
            {
                if (mydelegate != null)
                {
                    mydelegate();
                }
            }

            string tmpFileName = null;

            // Chooses the file to write. A never-used pool path comes first. After that, the
            // oldest undo entry is overwritten, but only while at least one other undo entry stays
            // behind, which caps the history at _MaxUndo files. Example: after ten saves the pool
            // is empty and the undo list holds ten names, so the eleventh save reuses the first
            // name and the list stays at ten.
            if (_EmptyList.Count > 0)
            {
                //取空列表的第一个
                tmpFileName = _EmptyList[0];
                _EmptyList.RemoveAt(0);
            }
            else if (_UnDoStack.Count > 1)
            {
                //取撤销列表的第一个
                tmpFileName = _UnDoStack[0];
                _UnDoStack.RemoveAt(0);
            }
            else if (_ReDoStack.Count > 1)
            {
                //取重做列表的第一个
                tmpFileName = _ReDoStack[0];
                // Falls back to the oldest redo entry only when the pool is empty and the undo
                // list holds at most one entry.
                _ReDoStack.RemoveAt(0);
            }
            else
            {
                return;//当所有列表都为空时，返回，不记录轨迹
            }

            if (Canvas != null)
            {
                Canvas.SaveToTmpFile(tmpFileName);
                // The new snapshot becomes the top of the undo list. A new edit makes the redo
                // history meaningless, so every redo file goes back to the free pool.
                _UnDoStack.Add(tmpFileName);
                _EmptyList.AddRange(_ReDoStack);
                _ReDoStack.Clear();
            }
        }

        /// <summary>
        /// Registers every ICtrl type from an assembly that is already loaded into Templates; a
        /// null assembly is ignored.
        /// </summary>
        public void Reg(Assembly dllAssembly)
        {
            if (dllAssembly != null)
            {
                LoadFrom(dllAssembly);
            }
        }
        /// <summary>
        /// 初始化注册所有的组件库。 
        /// 将传入的dll中的所有的ICtrl实现都加载进来。
        /// </summary>
        /// <param name="filePath"></param>
        public void Reg(string filePath = null, bool isExtend = true)
        {
            // Without a path, isExtend is not used and this class's own assembly is scanned into
            // Templates. With a path, the file is loaded by Assembly.LoadFrom and goes to
            // ExtendTemplates when isExtend is true, otherwise to Templates.
            if (filePath == null)
            {
                Load(null,true);
            }
            else
            {
                Load(filePath, isExtend);
            }
        }
        /// <summary>
        /// 从模块内加载组件 
        /// </summary>
        /// <param name="assembly">.Net反射模块</param>
        private void LoadFrom(Assembly assembly)
        {
            // Each type that implements an interface named ICtrl is instantiated through the
            // CtrlItem constructor. A type that cannot be created yields a CtrlItem with a null Id
            // and is skipped. GetTypes throws ReflectionTypeLoadException when some types cannot
            // be loaded, and nothing here catches it.
            Type[] tt = assembly.GetTypes();
            foreach (var t in tt)
            {
                if (t.GetInterface("ICtrl") != null)
                {
                    CtrlTemplate ot = new CtrlTemplate { Ctrl = new CtrlItem(assembly, t.FullName) };

                    if (!string.IsNullOrWhiteSpace(ot.Ctrl.Id))
                    {
                        // Matching is by Id. A later type with the same Id removes the earlier
                        // template and is appended at the end, so the last registration wins and
                        // that Id moves to the end of the list.
                        var exists = _Templates.Where(cc => cc.Ctrl.Id == ot.Ctrl.Id).FirstOrDefault();
                        if (exists != null)
                        {
                            _Templates.Remove(exists);
                        }
                        _Templates.Add(ot);
                    }
                }
            }
        }

        /// <summary>
        /// 加载程序集
        /// </summary>
        public void LoadAllControl()
        {
            //How to:Create an Attribute-Based Plug-In System
            var dcList = ReflexHelper.GetObjectByInterface(typeof(ICtrl));

            // Objects that implement ICtrlTemplate choose their list by CtrlTemplateType, and any
            // other type value lands in ExtendTemplates. Objects without that interface go to
            // Templates.
            foreach (var obj in dcList)
            {
                if (obj is CyroRio.ComponentsInterface.ICtrlTemplate)
                {
                    var catalogIntance = (CyroRio.ComponentsInterface.ICtrlTemplate)obj;
                    switch (catalogIntance.CtrlTemplateType)
                    {
                        case CyroRio.ComponentsInterface.CtrlTemplateType.BaseTemplate://基本分类
                            CreateCtrlTemplate(obj, Templates);
                            break;
                        case CyroRio.ComponentsInterface.CtrlTemplateType.IndustryTemplate://不同行业分类
                            CreateCtrlTemplate(obj, IndustryTemplates);
                            break;                            
                        default:
                            CreateCtrlTemplate(obj, ExtendTemplates);
                            break;
                    }
                }
                else
                {
                    CreateCtrlTemplate(obj, Templates);                   
                }
            }
        }
        
        /// <summary>
        /// 加载到模板
        /// </summary>
        /// <param name="objItem"></param>
        /// <param name="lstTemplates"></param>
        private void CreateCtrlTemplate(object objItem, ObservableCollection<CtrlTemplate> lstTemplates)
        {
            // Keeps only objects that implement IUICtrl and drops the rest silently. Types
            // carrying IgnoreConfigurationAttribute are also left out, and a clash on Id replaces
            // the older entry, as in LoadFrom.
            if (objItem is IUICtrl)//处理页面显示的控件
            {
                var hideCtrol = ReflexHelper.GetCustomdAttribute<IgnoreConfigurationAttribute>(objItem.GetType());
                if (hideCtrol == null)
                {
                    CtrlTemplate ot = new CtrlTemplate { Ctrl = new CtrlItem(objItem) };
                    if (!string.IsNullOrWhiteSpace(ot.Ctrl.Id))
                    {
                        var exists = lstTemplates.Where(item => item.Ctrl.Id == ot.Ctrl.Id).FirstOrDefault();
                        if (exists != null)
                        {
                            lstTemplates.Remove(exists);
                        }
                        lstTemplates.Add(ot);
                    }
                }
            }
        }

        /// <summary>
        /// 从指定文件的扩展模块内加载组件 
        /// </summary>
        /// <param name="assembly">.Net反射模块</param>
        private void LoadFromExtend(Assembly assembly)
        {
            // Same scan as LoadFrom, but clashes are resolved only within ExtendTemplates. The
            // same Id can therefore sit in both Templates and ExtendTemplates, and Find then
            // returns the one in Templates.
            Type[] tt = assembly.GetTypes();
            foreach (var t in tt)
            {
                if (t.GetInterface("ICtrl") != null)
                {
                    var ot = new CtrlTemplate { Ctrl = new CtrlItem(assembly, t.FullName) };
                    if (!string.IsNullOrWhiteSpace(ot.Ctrl.Id))
                    {
                        var exists = _extendTemplates.Where(cc => cc.Ctrl.Id == ot.Ctrl.Id).FirstOrDefault();
                        if (exists != null)
                        {
                            _extendTemplates.Remove(exists);
                        }
                        _extendTemplates.Add(ot);
                    }
                }
            }
        }
        /// <summary>
        /// 加载外部控件程序集
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="isExtend"></param>
        private void Load(string fileName, bool isExtend = true)
        {
            // Assembly.LoadFrom throws for a missing or invalid file, and the exception reaches
            // the caller of Reg.
            Assembly assembly = null;
            if (fileName != null)
            {
                if (isExtend)
                {
                    assembly = Assembly.LoadFrom(fileName);
                    LoadFromExtend(assembly);
                }
                else
                {
                    assembly = Assembly.LoadFrom(fileName);
                    LoadFrom(assembly);
                }
            }
            else
            {
                //加载程序集
                assembly = Assembly.GetAssembly(typeof(CtrlDrawManager));
                LoadFrom(assembly);
            }
        }

        /// <summary>
        /// 查找指定的Id对应的模板
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public CtrlTemplate Find(string id)
        {
            // Searches Templates, then ExtendTemplates, then IndustryTemplates, and returns the
            // first exact, case-sensitive Id match. The loaders here add only templates with a
            // non-blank Id, so a null or blank id finds none of them.
            CtrlTemplate template = null;
            template = _Templates.Where(item => id == item.Ctrl.Id).FirstOrDefault<CtrlTemplate>();
            if (template == null)
            {
                template = _extendTemplates.Where(item => id == item.Ctrl.Id).FirstOrDefault<CtrlTemplate>();
            }
            if (template == null)//在行业模板中查找对应的控件
            {
                template = _industryTemplates.FirstOrDefault(item => item.Ctrl.Id == id);
            }

            return template;
        }

        /// <summary>
        /// 基础形状模板，用于存储画框控件的基础形状，以便做成选项显示在属性面板中
        /// </summary>
        ObservableCollection<CtrlTemplate> _BaseShapeTemplates = new ObservableCollection<CtrlTemplate>();

        /// <summary>
        /// 原来的基础控件模板
        /// </summary>
        ObservableCollection<CtrlTemplate> _Templates = new ObservableCollection<CtrlTemplate>();
        /// <summary>
        /// 扩展模板
        /// </summary>
        ObservableCollection<CtrlTemplate> _extendTemplates = new ObservableCollection<CtrlTemplate>();

        /// <summary>
        /// Filled by LoadAllControl with objects of type IndustryTemplate, and searched last by
        /// Find.
        /// </summary>
        ObservableCollection<CtrlTemplate> _industryTemplates = new ObservableCollection<CtrlTemplate>();
        CtrlTemplate _currentTemplate;

        /// <summary>
        /// 基础形状模板，用于存储画框控件的基础形状，以便做成选项显示在属性面板中
        /// </summary>
        public ObservableCollection<CtrlTemplate> BaseShapeTemplates
        {
            get { return _BaseShapeTemplates; }
        }

        /// <summary>
        /// 原来的基础控件列表
        /// </summary>
        public ObservableCollection<CtrlTemplate> Templates
        {
            get
            {
                return _Templates;
            }
        }
        /// <summary>
        /// 扩展模板
        /// </summary>
        public ObservableCollection<CtrlTemplate> ExtendTemplates { get { return _extendTemplates; } }
        /// <summary>
        /// 不同行业模板
        /// </summary>
        public ObservableCollection<CtrlTemplate> IndustryTemplates { get { return _industryTemplates; } }
        /// <summary>
        /// 当前选中的控件模板
        /// </summary>
        public CtrlTemplate CurrentTemplate
        {
            get { return _currentTemplate; }
            set
            {
                _currentTemplate = value;
            }
        }

        /// <summary>
        /// 获取直线模板
        /// </summary>
        public CtrlTemplate Lines
        {
          
            get {
                // Matches "Lines" as a case-sensitive substring, so any Id containing it qualifies
                // and the first in list order wins. IndustryTemplates is not searched, and null is
                // returned when neither list has a match.
                var template = Templates.Where(cc => cc.Ctrl.Id.Contains("Lines")).FirstOrDefault();
                if (template == null)
                {
                    template = ExtendTemplates.Where(cc => cc.Ctrl.Id.Contains("Lines")).FirstOrDefault();
                }
                return template; }
        }

        /// <summary>
        /// Created eagerly when the class is first used. The constructor is public, so other
        /// instances can still exist, each with its own lists, history and Canvas.
        /// </summary>
        private static CtrlDrawManager _Instance = new CtrlDrawManager();

       
        /// <summary>
        /// 模板管理-单例
        /// </summary>
        public static CtrlDrawManager Instance
        {
            get
            {
                return _Instance;
            }
        }

        /// <summary>
        /// 3.0看板设计器
        /// </summary>
        public DesignerCanvas Canvas { get; set; }

        /// <summary>
        /// 当前编辑的对象Id
        /// </summary>
        public string CurrentObjId { get; set; }

        /// <summary>
        /// 当前编辑的对象树节点
        /// </summary>
        public FenroRen.Cache.DataTreeItem CurrentTreeItem { get; set; }

        /// <summary>
        /// 配置控件绑定的数据
        /// </summary>
        /// <param name="element">已经加载到看板的控件</param>
        /// <param name="templateId">控件模板ID</param>
        /// <param name="opt"></param>
        public BindingOpt CfgBindingData(System.Windows.FrameworkElement element, string templateId, ref BindingOpt opt, XElement optXML)
        {
            // Looks up the template by Id, lets its control build the options from opt and optXML,
            // applies them to element and records an undo snapshot. On every path opt ends up
            // equal to the return value: null when the template or element is missing or when the
            // control returned no options.
            CtrlTemplate template = Find(templateId);

            if (template != null && element != null)
            {
                opt = template.Ctrl.CfgBindingData(opt, optXML);
                if (opt != null)
                {
                    // optXML is not passed on when applying; it is only used to build the options
                    // above.
                    template.Ctrl.SetBindingData(element, ref opt, null);
                    // The snapshot is taken after the binding is applied, so the new binding
                    // becomes the top undo state.
                    SaveToTmpFile();
                }
            }
            else
            {
                opt = null;
            }
            return opt;
        }
        /// <summary>
        /// 配置控件绑定的数据（无传入参数的情况）
        /// </summary>
        /// <param name="element"></param>
        /// <param name="templateId"></param>
        /// <returns></returns>
        public BindingOpt CfgBindingData(System.Windows.FrameworkElement element, string templateId)
        {
            // Only builds default options: nothing is applied to element and no snapshot is saved.
            // Returns null when the Id is unknown or element is null.
            BindingOpt bindingDataOpt = null;
            CtrlTemplate template = Find(templateId);

            if (template != null && element != null)
            {
                bindingDataOpt = template.Ctrl.CfgBindingData();
            }
            return bindingDataOpt;
        }


        /* 背景图管理 */
        List<BackgroundImage> _bkImage = null;

        /// <summary>
        /// 背景图管理
        /// </summary>
        public List<BackgroundImage> BkImage
        {
            get
            {
                // A null backing field is replaced by an empty list. An empty list, including one
                // assigned through the setter, is refilled with eight default choices in this
                // order: transparent, white, room picture, then the black, blue, white, yellow and
                // local pictures.
                if (null == _bkImage)
                {
                    _bkImage = new List<BackgroundImage>();
                }

                if (_bkImage.Count == 0)
                {
                    BackgroundImage transparent = new BackgroundImage();
                    // A new 800 by 600 System.Drawing.Bitmap starts fully transparent, so
                    // converting it unchanged gives the transparent entry.
                    System.Drawing.Bitmap trans = new System.Drawing.Bitmap(800, 600);
                    transparent.Image = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                                                    trans.GetHbitmap(),
                                                    IntPtr.Zero,
                                                    System.Windows.Int32Rect.Empty,
                                                    System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions()
                                                );
                    System.Windows.Media.ImageBrush brush = new System.Windows.Media.ImageBrush();
                    transparent.Name = "透明";
                    _bkImage.Add(transparent);

                    BackgroundImage white = new BackgroundImage();
                    // The same bitmap is then painted white and converted again for the white
                    // entry; the transparent entry was converted before this painting.
                    var g = System.Drawing.Graphics.FromImage(trans);
                    g.FillRectangle(System.Drawing.Brushes.White, new System.Drawing.Rectangle(0, 0, 800, 600));
                    System.Drawing.Bitmap back = new System.Drawing.Bitmap(800, 600, g);
                    white.Image = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                                                    trans.GetHbitmap(),
                                                    IntPtr.Zero,
                                                    System.Windows.Int32Rect.Empty,
                                                    System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions()
                                                );
                    white.Name = "白色";
                    // 将背景白色图片名称改为产线监控白色无格线图片
                    white.ImagePath = "packSingleWhite";
                    _bkImage.Add(white);

                    /*增加以下图片*/
                    BackgroundImage roomP = new BackgroundImage();
                    // Each pack URI must resolve to a resource in the named assembly when this
                    // getter first fills the list.
                    roomP.ImagePath = "pack://application:,,,/SolteVan;component/Imgs/pe/room.png";
                    roomP.Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(roomP.ImagePath, UriKind.Absolute));
                    roomP.Name = "房间图片";
                    _bkImage.Add(roomP);
                    //产线看板和工厂看板默认是带背景的
                    BackgroundImage bkBlackP = new BackgroundImage();
                    bkBlackP.ImagePath = "pack://application:,,,/CyroRio;component/Resources/BackgroundImages/DialogWindowBackgroundBlack.jpg";
                    bkBlackP.Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(bkBlackP.ImagePath, UriKind.Absolute));
                    bkBlackP.Name = "黑色图片";


                    BackgroundImage bkBlueP = new BackgroundImage();
                    bkBlueP.ImagePath = "pack://application:,,,/CyroRio;component/Resources/BackgroundImages/DialogWindowBackgroundBlue.jpg";
                    bkBlueP.Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(bkBlueP.ImagePath, UriKind.Absolute));
                    bkBlueP.Name = "蓝色图片";
                    
                    BackgroundImage bkWhiteP = new BackgroundImage();
                    bkWhiteP.ImagePath = "pack://application:,,,/CyroRio;component/Resources/BackgroundImages/DialogWindowBackgroundWhite.jpg";
                    bkWhiteP.Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(bkWhiteP.ImagePath, UriKind.Absolute));
                    bkWhiteP.Name = "白色图片";

                    
                    BackgroundImage bkYellowP = new BackgroundImage();
                    bkYellowP.ImagePath = "pack://application:,,,/CyroRio;component/Resources/BackgroundImages/DialogWindowBackgroundYellow.jpg";
                    bkYellowP.Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(bkYellowP.ImagePath, UriKind.Absolute));
                    bkYellowP.Name = "黄色图片";

                    BackgroundImage bkLocalP = new BackgroundImage();
                    bkLocalP.ImagePath = "pack://application:,,,/CyroRio;component/Resources/BackgroundImages/LocalPic.png";
                    bkLocalP.Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(bkLocalP.ImagePath, UriKind.Absolute));
                    bkLocalP.Name = "本地图片";

                    // These five are added only after all of them are built, so they follow the
                    // room picture in the list.
                    _bkImage.Add(bkBlackP);
                    _bkImage.Add(bkBlueP);
                    _bkImage.Add(bkWhiteP);
                    _bkImage.Add(bkYellowP);
                    _bkImage.Add(bkLocalP);

                    int i = 0;
                    CtrlDrawManager dw = new CtrlDrawManager();
                    PropertyInfo[] pis = dw.GetType().GetProperties(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
                    string[] ss = new string[pis.Count()];

                    foreach (PropertyInfo pi in pis)
                    {
                        ss[i] = pi.Name;
                        i++;
                    }                   

                }

                return _bkImage;
            }
            set
            {
                // Assigning null or an empty list makes the next read rebuild the defaults.
                this._bkImage = value;
            }
        }       
    }
}
