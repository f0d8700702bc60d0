/*
 * Serves as a property-grid editor that lists the measurement points of the edited option's object
 * in a combo box and keeps the option's MeteId in step with the selection. ResolveEditor stores
 * the instance in Source, loads the list through SetData and reloads it whenever the option
 * reports an Obj change. SetData rebuilds the items and tries to reselect the previous MeteId.
 * Metes_SelectionChanged writes each new choice back to MeteId.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenroRen.ObjM.VM;
using ElvaDor.Ctrls;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using Xceed.Wpf.Toolkit.PropertyGrid;
using FenroRen.Template.Model;

namespace ElvaDor.ObjMUI
{
    /// <summary>
    /// CommonCombobox.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class CommonCombobox : UserControl, ITypeEditor
    {
        public CommonCombobox()
        {
            InitializeComponent();
        }

        private object Source { get; set; }

        private void SetData(MeteBaseOpt opt)
        {
            if (opt.Obj == null && !string.IsNullOrEmpty(opt.DevId))
            {
                opt.FindObjMete();
            }
            //默认
            Metes.SelectedIndex = -1;

            // The previous id is saved and MeteId cleared, so the id is put back only if the
            // rebuilt list still holds that point. For example, ids A, B, C with old id B give
            // SelectedIndex 1 and MeteId B, while an old id missing from the list leaves MeteId
            // null and nothing selected.
            string oldMeteId = opt.MeteId;

            opt.MeteId = null;
            if (opt.Obj != null)
            {
                if (opt.MeteFilter == null)
                {
                    Metes.ItemsSource = opt.Obj.MetesView;
                }
                else
                {
                    Metes.ItemsSource = opt.Obj.MetesView.Where(cc => opt.MeteFilter(cc));
                }
            }

            //遍历测点找到对应的索引
            if (Metes.ItemsSource != null)
            {
                int i = 0;
                foreach (var item in Metes.ItemsSource)
                {
                    MeteVM meteVm = item as MeteVM;
                    if (meteVm != null)
                    {
                        if (meteVm.Model.MeteTemplate.Id == oldMeteId)
                        {
                            Metes.SelectedIndex = i;
                            opt.MeteId = oldMeteId;
                            break;
                        }
                    }
                    // The index is counted for every item, MeteVM or not, so it matches the combo
                    // box's own positions.
                    i++;
                }
            }
        }

        public FrameworkElement ResolveEditor(PropertyItem propertyItem)
        {
            Source = propertyItem.Instance;


            MeteBaseOpt opMete = Source as MeteBaseOpt;
            SetData(opMete);
            if (opMete != null)
            {
                opMete.PropertyChanged += (sender, e) =>
                {
                    // CommonDlgButton assigns Obj when a different object is picked, which is the
                    // change this reload responds to when it is reported.
                    if (e.PropertyName == "Obj")
                    {
                        SetData(opMete);
                    }
                };
            }
            return this;
        }

        private void ComboBox_DropDownOpened(object sender, EventArgs e)
        {
            if (Source == null)
            {
                return;
            }
            var opmuil = Source as DynamicDraw.Components.ButtonBindingOpt;
            if (opmuil != null)
            {
                if (string.IsNullOrEmpty(opmuil.DevId) || opmuil.Obj == null)
                {
                    MessageBox.Show("请选择先选择被监控对象");
                }
            }
        }

        private void Metes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MeteBaseOpt opt = Source as MeteBaseOpt;
            MeteVM meteVm = Metes.SelectedItem as MeteVM;
            if (meteVm != null)
            {
                opt.MeteId = meteVm.Model.MeteTemplate.Id;
            }
        }
    }
}
