/*
 * Presents a property-grid editor that fills a file-path property from a standard open-file
 * dialog. ResolveEditor stores the grid's PropertyItem in _SourceItem, and both button handlers
 * read and write that item's Value. The browse handler sets the dialog filter from the property's
 * FileFilterAttribute, and the clear handler sets the value to null. Neither button does anything
 * until ResolveEditor has been called with a non-null item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace CyroRio.ComponentsInterface
{
    /// <summary>
    /// FileEditor.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)] 
    public partial class FileEditor : UserControl,ITypeEditor
    {
        public FileEditor()
        {
            InitializeComponent();
        }
        private PropertyItem _SourceItem;

        /// <summary>
        /// A null item leaves any earlier _SourceItem in place, and the same control instance is
        /// always returned.
        /// </summary>
        public FrameworkElement ResolveEditor(PropertyItem propertyItem)
        {
            if (propertyItem != null)
            {
                _SourceItem = propertyItem;
            }

            return this;
        }

        private void btCfg_Click(object sender, RoutedEventArgs e)
        {
            if (_SourceItem != null && _SourceItem.PropertyName != null)
            {
                OpenFileDialog openDialog = new OpenFileDialog();
                AttributeCollection collection = _SourceItem.PropertyDescriptor.Attributes;
                // If a property carried several FileFilterAttribute instances, the last one
                // enumerated would set the filter.
                foreach (Attribute att in collection)
                {
                    if (att.GetType() == typeof(FileFilterAttribute))
                    {
                        openDialog.Filter = ((FileFilterAttribute)att).FileFilter;
                    }
                 }
              

                // The current value pre-fills the dialog's file name; a null value leaves it
                // empty.
                openDialog.FileName = _SourceItem.Value == null ? null : _SourceItem.Value.ToString();
                bool b = true;
                bool? dialogResult = openDialog.ShowDialog();
                // Only a true result counts; Cancel (false) or no result leaves the property
                // untouched.
                if (dialogResult.GetValueOrDefault() == b && dialogResult.HasValue)
                {
                    if (openDialog.CheckFileExists)
                    {
                        _SourceItem.Value = openDialog.FileName;
                    }
                }
            }
        }

        private void clearCfg_Click(object sender, RoutedEventArgs e)
        {
            if (_SourceItem != null && _SourceItem.PropertyName != null)
            {
                
                _SourceItem.Value = null;
            }
        }

    }
}
