/*
 * Window for editing a BindingOpt in a property grid. A passed-in option is deep-copied by
 * serializing it to XML and reading it back, so edits land on the copy in DataContext and the
 * original stays unchanged. Without an option, a new BindingOpt is edited instead. Cancel sets
 * DataContext to null and returns false; OK returns true and keeps the edited copy in DataContext.
 */
using DynamicDraw.ComponentsInterface;
using SolteVan.Ctrl;
using IsFitDomain.Interface;
using Xceed.Wpf.Toolkit.PropertyGrid;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Xml.Serialization;

namespace DynamicDraw.ComponentsInterface
{
    /// <summary>
    /// 动态绑定 选项配置
    /// </summary>
    public partial class BindingOptCfg : IsFitWindow
    {
        BindingOpt _Source;
        public BindingOptCfg(BindingOpt bindingOpt)
        {
            this.InitializeComponent();
            if (bindingOpt == null)
                this.DataContext = new BindingOpt();
            else
            {
                _Source = bindingOpt;
                XmlSerializer xs = new XmlSerializer(bindingOpt.GetType());
                StringBuilder builder = new StringBuilder();
                XmlWriter writer = XmlWriter.Create(builder);
                xs.Serialize(writer, bindingOpt);
                System.IO.StringReader io = new System.IO.StringReader(builder.ToString());
                this.DataContext = xs.Deserialize(io);
            }
            var opt = DataContext as BindingOpt;
            if (opt != null)
            {
                OptPG.SelectedObject = opt;
                opt.PropertyChanged += (sender, e) =>
                {
                    // Setting SelectedObject to null and back after IsBinding changes forces the
                    // grid to reload the object's properties.
                    if (e != null && e.PropertyName.Equals("IsBinding"))
                    {
                        OptPG.SelectedObject = null;
                        OptPG.SelectedObject = opt;
                    }
                };
            }
        }
        void OnCancel(object sender, RoutedEventArgs e)
        {
            // A null DataContext tells a caller that no edited copy was accepted.
            DataContext = null;
            this.DialogResult = false;
        }

        void OnOK(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

    }
}
