// Stand-in for the shell host: the workbench's side area, one tab per pad.

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ICSharpCode.SharpDevelop.Gui
{
    /// <summary>
    /// Keeps each pad as a tab of one TabControl: AddPad creates the tab and its descriptor,
    /// ClosePad only takes tabs out, ActivatePad puts a tab back and selects it, and the area
    /// collapses whenever no tab is left.
    /// </summary>
    public sealed class WorkbenchLayout
    {
        private readonly TabControl padArea;
        private readonly List<PadDescriptor> pads = new List<PadDescriptor>();

        internal WorkbenchLayout(TabControl padArea)
        {
            this.padArea = padArea;
            this.UpdateVisibility();
        }

        /// <summary>
        /// Shows the pad (again, if it was closed) and selects it.
        /// </summary>
        public void ActivatePad(PadDescriptor pad)
        {
            if (pad == null)
            {
                return;
            }
            if (!this.padArea.Items.Contains(pad.Tab))
            {
                this.padArea.Items.Add(pad.Tab);
            }
            this.padArea.SelectedItem = pad.Tab;
            this.UpdateVisibility();
        }

        internal void AddPad(string title, AbstractPadContent padContent)
        {
            TabItem tab = new TabItem();
            tab.Header = title;
            tab.Content = padContent.Control;
            PadDescriptor pad = new PadDescriptor(padContent, tab);
            padContent.PadDescriptor = pad;
            this.pads.Add(pad);
            this.padArea.Items.Add(tab);
            this.UpdateVisibility();
        }

        /// <summary>
        /// Hides the pads of the type; ActivatePad shows them again.
        /// </summary>
        internal void ClosePad(Type type)
        {
            foreach (PadDescriptor pad in this.pads)
            {
                if (type.IsInstanceOfType(pad.PadContent))
                {
                    this.padArea.Items.Remove(pad.Tab);
                }
            }
            this.UpdateVisibility();
        }

        internal void DisposePads()
        {
            foreach (PadDescriptor pad in this.pads)
            {
                this.padArea.Items.Remove(pad.Tab);
                pad.PadContent.Dispose();
            }
            this.pads.Clear();
            this.UpdateVisibility();
        }

        private void UpdateVisibility()
        {
            this.padArea.Visibility = this.padArea.Items.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
