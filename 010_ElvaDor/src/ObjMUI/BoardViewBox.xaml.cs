/*
 * Serves as a property-grid editor that shows and picks the board control for the edited object.
 * ResolveEditor stores the grid's instance in Source and fills the text box, and a PropertyChanged
 * handler refills it when BoardClassName changes. The select button opens BoardContentWindow for
 * the object returned by FindObjMete. On confirmation it writes the chosen class name and control
 * name back and refreshes the text.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using FenroRen.ObjM.VM;
using ElvaDor.Board;
using ElvaDor.Ctrls;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace ElvaDor.ObjMUI
{
    /// <summary>
    /// BoardViewBox.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class BoardViewBox : UserControl, ITypeEditor
    {
        public BoardViewBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Holds the instance being edited. It is set by ResolveEditor and read by the select
        /// button, so the button does nothing until ResolveEditor has run, or when the instance is
        /// not a BoardCtrlOpt.
        /// </summary>
        public object Source { get; set; }
        /// <summary>
        /// 显示编辑控件
        /// </summary>
        /// <param name="propertyItem"></param>
        /// <returns></returns>
        public FrameworkElement ResolveEditor(PropertyItem propertyItem)
        {
            Source = propertyItem.Instance;

            MeteBaseOpt opMete = Source as MeteBaseOpt;
            SetData(opMete);
            if (opMete != null)
            {
                opMete.PropertyChanged += (sender, e) =>
                    {
                        if (e.PropertyName == "BoardClassName")
                        {
                            SetData(opMete);
                        }
                    };
            }
            return this;

        }

        private void SetData(MeteBaseOpt opt)
        {
            BoardCtrlOpt boardOpt = opt as BoardCtrlOpt;
            // Only a BoardCtrlOpt has a control name to show, so for any other option, or null,
            // the text box keeps its current text.
            if (boardOpt != null)
            {
                this.txtContentCtrlName.Text = boardOpt.CtrlName;
            }
        }

        private void bntSelectView_Click(object sender, RoutedEventArgs e)
        {
            BoardCtrlOpt op = Source as BoardCtrlOpt;
            if (op != null)
            {
                var obj = op.FindObjMete();
                BoardContentWindow win = new BoardContentWindow(obj);
                if (win.ShowDialog() == true)
                {
                    op.BoardClassName = win.BoardContent.ClassName;
                    op.CtrlName = win.BoardContent.Name;
                    // The text is refreshed explicitly after both values are stored, so it shows
                    // the newly chosen CtrlName.
                    SetData(op);
                }
            }
        }
    }
}
