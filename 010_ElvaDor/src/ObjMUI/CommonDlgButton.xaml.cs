/*
 * Serves as a property-grid editor that shows the monitored object of the edited option and lets
 * the user pick another one from ObjTreeDlg. ResolveEditor stores the instance in Source, looks up
 * Obj from DevId through ObjCfgManager when only the id is known, and shows the object's text. The
 * configure button runs SetObjId, which updates DevId and Obj only when the picked object's Id
 * differs.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using ElvaDor.Ctrls;
using FenroRen.ObjM.Manager;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace ElvaDor.ObjMUI
{
    /// <summary>
    /// CommonDlgButton.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class CommonDlgButton : UserControl, ITypeEditor
    {
        public CommonDlgButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 取得添加的对象Id
        /// </summary>
        private void SetObjId()
        {
            ObjTreeDlg wind = new ObjTreeDlg();
            if (wind.ShowDialog() == true && wind.Obj != null)
            {
                this.TextValue.Text = wind.Obj.ToString();
                MeteBaseOpt opMete = Source as MeteBaseOpt;
                if (opMete != null)
                {
                    // Picking the same object again leaves the option unchanged, while the text
                    // box above is still refreshed.
                    if (opMete.DevId != wind.Obj.Id)
                    {
                        opMete.DevId = wind.Obj.Id;
                        opMete.Obj = wind.Obj;
                    }
                }
            }
        }

        private void btCfg_Click(object sender, RoutedEventArgs e)
        {
            SetObjId();
        }

        private object Source { get; set; }

        public System.Windows.FrameworkElement ResolveEditor(PropertyItem propertyItem)
        {
            Source = propertyItem.Instance;
            MeteBaseOpt opMete = Source as MeteBaseOpt;
            if (opMete != null)
            {
                // A blank or whitespace DevId skips the lookup, so the text box keeps its current
                // text unless Obj is already set.
                if (opMete.Obj == null && !string.IsNullOrWhiteSpace(opMete.DevId))
                {
                    opMete.Obj = ObjCfgManager.Instance.FindWorthObj(opMete.DevId);
                }
                if (opMete.Obj != null)
                {
                    this.TextValue.Text = opMete.Obj.ToString();
                }
            }
            return this;
        }
    }
}
