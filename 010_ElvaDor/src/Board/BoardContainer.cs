/*
 * Hosts a designer canvas that shows a board layout built from a template and switches it between
 * view and edit mode. At construction, the shared CtrlDrawManager loads its recent temp file and
 * is pointed at this canvas. LoadBoardContent reads the template XML on a background task and
 * opens it on the UI thread, and the canvas's AfterOpened event then sizes the container to fit
 * its items. The edit button's Tag drives a two-state cycle. "lock" enters edit mode, and "save"
 * writes the layout to the server under the template of the object found on the canvas, then
 * returns to view mode.
 */
using DynamicDraw;
using DynamicDraw.ComponentsInterface;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using SolteVan.Windows;
using CyroRio.Common;
using GARNOVIA.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace ElvaDor.Board
{
    [DesignTimeVisible(false)]
    public partial class BoardContainer : UserControl
    {
        /// <summary>
        /// Padding added below the lowest item, and added to both height limits.
        /// </summary>
        private const int BORDER_MARGIN = 10;
        public static readonly DependencyProperty EditImageSourceProperty = DependencyProperty.Register("EditImageSource",
            typeof(ImageSource), typeof(BoardContainer), new PropertyMetadata(null));

        public ImageSource EditImageSource
        {
            get
            {
                return (ImageSource)this.GetValue(EditImageSourceProperty);
            }
            set
            {
                this.SetValue(EditImageSourceProperty, value);
            }
        }

        public BoardContainer()
        {
            this.InitializeComponent();
            CtrlDrawManager.Instance.LoadRecentTmpFile();
            CtrlDrawManager.Instance.Canvas = (DesignerCanvas)this.boardCanvas;
            this.Init();
        }

        private void Init()
        {
            this.boardCanvas.IsEditMode = false;
            // Limits the height to between two and four cell rows plus padding. For example, with
            // MinCellSize 50, MaxHeight is 4*50+10+3=213 and MinHeight is 2*50+10=110.
            this.MaxHeight = 4.0 * this.boardCanvas.MinCellSize + BORDER_MARGIN + 3.0;
            this.MinHeight = 2.0 * this.boardCanvas.MinCellSize + BORDER_MARGIN;
            // Hooking AfterOpened makes SetContainerHeight run after each layout is loaded.
            this.boardCanvas.AfterOpened += new EventHandler(this.BoardCanvas_AfterOpened);
            // The control starts in view state, showing the lock icon with Tag "lock".
            this.SetEditImage(false);
        }

        public void RegisterDragObject(params DataGrid[] dataGrids)
        {
            this.boardCanvas.RegisterDragObject(dataGrids);
        }

        public void Clear()
        {
            this.boardCanvas.Children.Clear();
        }

        public void LoadBoardContent(string objId, string templateId)
        {
            // Both the success path and the failure path below hide this waiting box again.
            this.waitingBox.ShowWaiting();
            this.boardCanvas.SetCurrentStationId(objId);
            // The callback rewrites the value of every DevId element under the element's first
            // node to objId. If that first node is not a container, nothing changes.
            this.boardCanvas.SetOptionXMLObj = (Action<XElement>)(xElement =>
            {
                XContainer xcontainer = xElement.FirstNode as XContainer;
                if (xcontainer == null)
                    return;
                foreach (XElement xelement in xcontainer.Elements((XName)"DevId").ToList<XElement>())
                    xelement.Value = objId;
            });
            // The template is fetched off the UI thread. Every later touch of controls goes
            // through Dispatcher.BeginInvoke, because WPF elements may only be used on the thread
            // that owns them.
            Task.Factory.StartNew((Action)(() =>
            {
                try
                {
                    XElement designerContent = DesignerHelper.GetDesignerContent(templateId);
                    this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        this.Open(designerContent);
                        this.waitingBox.HideWaiting();
                    }));
                }
                catch (Exception ex)
                {
                    // On a load failure, Open is skipped, the canvas is emptied and an error box
                    // is shown.
                    this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        this.waitingBox.HideWaiting();
                        this.boardCanvas.Children.Clear();
                        MsgBox.Error("加载配置信息错误\r\n" + ex.Message);
                    }));
                }
            }));
        }

        private void Open(XElement root)
        {
            // Loading always leaves the canvas in view mode first. A null root just empties the
            // canvas, while an OpenXml failure shows an error but does not clear what was already
            // there.
            this.SetEditMode(false);
            if (root == null)
            {
                this.boardCanvas.Children.Clear();
            }
            else
            {
                try
                {
                    this.boardCanvas.OpenXml(root);
                }
                catch (Exception ex)
                {
                    MsgBox.Error("加载面板配置信息异常。\r\nmsg:" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Sets Height to the lowest bottom edge among the DesignerItems plus the padding, capped
        /// at MaxHeight. For example, items at top 0 with height 100 and at top 120 with height 80
        /// give 200+10=210. Items with no Canvas.Top yield NaN, which fails the comparison, so they
        /// are skipped. An empty canvas gives 10, and WPF layout then applies MinHeight instead.
        /// </summary>
        private void SetContainerHeight()
        {
            double maxBottom = 0.0;
            double top = 0.0;
            foreach (DesignerItem element in this.boardCanvas.Children.OfType<DesignerItem>().ToList<DesignerItem>())
            {
                top = Canvas.GetTop(element);
                if (top + element.Height > maxBottom)
                    maxBottom = top + element.Height;
            }
            double height = maxBottom + BORDER_MARGIN;
            if (height > this.MaxHeight)
                this.Height = this.MaxHeight;
            else
                this.Height = height;
        }

        /// <summary>
        /// The Tag set here is the state that btnEditControl_Click reads: "save" means editing is
        /// in progress, and "lock" means view mode.
        /// </summary>
        private void SetEditImage(bool isSave)
        {
            string uriString = "pack://application:,,,/ElvaDor;component/images/lock.png";
            if (isSave)
            {
                uriString = "pack://application:,,,/ElvaDor;component/images/save.png";
                this.btnEditControl.ToolTip = (object)"保存";
                this.btnEditControl.Tag = (object)"save";
            }
            else
            {
                this.btnEditControl.ToolTip = (object)"编辑";
                this.btnEditControl.Tag = (object)"lock";
            }
            this.EditImageSource = (ImageSource)new BitmapImage(new Uri(uriString, UriKind.Absolute));
        }

        private void BoardCanvas_AfterOpened(object sender, EventArgs e)
        {
            this.SetContainerHeight();
        }

        private void btnEditControl_Click(object sender, RoutedEventArgs e)
        {
            if (this.btnEditControl.Tag == null)
                return;
            string tag = this.btnEditControl.Tag.ToString();
            // Any Tag other than "lock" is treated as the save step.
            if (tag == "lock")
            {
                this.SetEditMode(true);
            }
            else
            {
                // If no meter-bound object can be found, the save is skipped and the canvas stays
                // in edit mode.
                if (!this.SaveToServer())
                    return;
                this.SetEditMode(false);
            }
        }

        private bool SaveToServer()
        {
            // The template used for saving belongs to the object resolved from the canvas
            // contents, not to the templateId passed to LoadBoardContent.
            ObjMonitored currentObjVm = this.GetCurrentObjVM();
            if (currentObjVm == null)
            {
                return false;
            }
            DesignerHelper.SaveDesignerToServer(currentObjVm.Template.Id, (DesignerCanvas)this.boardCanvas);
            return true;
        }

        /// <summary>
        /// The visual style is applied before the canvas's own edit state is opened or closed.
        /// </summary>
        private void SetEditMode(bool isEdit)
        {
            if (isEdit)
            {
                this.SetEditStyle(isEdit);
                this.boardCanvas.OpenEdit();
            }
            else
            {
                this.SetEditStyle(false);
                this.boardCanvas.CloseEdit();
            }
        }

        /// <summary>
        /// Changes only the button, the tip banner and the background; the canvas's edit state is
        /// not touched when this is called directly. A dark gray RGB(70,70,70) background marks
        /// edit mode.
        /// </summary>
        public void SetEditStyle(bool isEdit)
        {
            if (isEdit)
            {
                this.SetEditImage(true);
                this.brdTipMessage.Visibility = Visibility.Visible;
                this.grdRoot.Background = (Brush)new SolidColorBrush(Color.FromRgb((byte)70, (byte)70, (byte)70));
            }
            else
            {
                this.SetEditImage(false);
                this.grdRoot.Background = (Brush)new SolidColorBrush(Colors.Transparent);
                this.brdTipMessage.Visibility = Visibility.Collapsed;
            }
        }

        private ObjMonitored GetCurrentObjVM()
        {
            // Items are scanned in child order. The first MeteBoardPanel whose content is a
            // BaseBoardContent with a non-null MeteInstance decides the object, and null is
            // returned if none matches.
            List<DesignerItem> list = this.boardCanvas.Children.OfType<DesignerItem>().ToList<DesignerItem>();
            if (list.Count > 0)
            {
                foreach (DesignerItem designerItem in list)
                {
                    if (designerItem.Content is MeteBoardPanel)
                    {
                        MeteBoardPanel content = (MeteBoardPanel)designerItem.Content;
                        if (content.ControlContent is BaseBoardContent)
                        {
                            VMObjBase<FenroRen.ObjM.Model.MeteInstance> meteInstance = ((BaseBoardContent)content.ControlContent).MeteInstance;
                            if (meteInstance != null)
                                return meteInstance.Model.Obj;
                        }
                    }
                }
            }
            return null;
        }
    }
}
