/*
 * A TabControl whose tabs are opened by name with a fade-in and closed through a button inside
 * each tab, fading out first when the closed tab is selected. AddTab creates a selected tab whose
 * Tag and Header are the name; when its content loads, UCtrl_Loaded hooks the tab's close button
 * to CloseTab_Click. That handler finds the owning tab, records its index in removeTabIndex and
 * then either animates it away or removes it at once by that index. IsTabExist finds an open tab
 * by name and selects it.
 */
using TelsaFen.Animation;
using TelsaFen.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SolteVan.Ctrl
{
    public class MenuTabControl:TabControl
    {
        /// <summary>
        /// Index of the tab waiting for removal. It is set when closing starts and read when the tab
        /// is removed at once; a faded-out tab is removed by reference.
        /// </summary>
        private int removeTabIndex = 0;

        static MenuTabControl()
        {
            // Makes the control look up a style keyed by the MenuTabControl type rather than the
            // TabControl style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MenuTabControl),
             new FrameworkPropertyMetadata(typeof(MenuTabControl)));
        }

        public MenuTabControl()
        {
        }

        /// <summary>
        /// 根据tagName查找选项卡如果存在
        /// </summary>
        /// <param name="tagName"></param>
        public bool IsTabExist(string tagName)
        {
            // Every item is cast to TabItem; the first tab whose Tag text equals the name is
            // focused and selected before true is returned.
            foreach (TabItem tabItem in this.Items)
            {
                if (tabItem.Tag != null)
                {
                    if (tabItem.Tag.ToString().Equals(tagName))
                    {
                        tabItem.Focus();
                        tabItem.IsSelected = true;
                        return true;
                    }
                }
            }
            return false;
        }

        public void AddTab(string tabName, FrameworkElement uCtrl)
        {
            var newItem = new TabItem();
            newItem.Tag = tabName;
            newItem.Header = tabName;
            newItem.IsSelected = true;
            this.Items.Add(newItem);
            newItem.Focus();
            // The handler is attached before the content is set, so it is in place when the
            // content enters the tree and loads.
            uCtrl.Loaded += new RoutedEventHandler(UCtrl_Loaded);
            newItem.Content = uCtrl;
            this.OnShowAnimation(uCtrl);
        }

        private void UCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            // Relies on the loaded content's tab being the selected one, which holds right after
            // AddTab selects the new tab.
            var tabItem = this.SelectedItem as TabItem;
            if (tabItem != null)
            {
                //获取tab里面的关闭按钮并添加事件
                var closeBtn = VisualDependency.FindVisualChildren<Button>(tabItem);
                if (closeBtn != null)
                {
                    // Removing before adding keeps a single handler when Loaded fires again for
                    // the same content.
                    closeBtn.Click -= CloseTab_Click;
                    closeBtn.Click += new RoutedEventHandler(CloseTab_Click);
                }
            }
        }

        private void CloseTab_Click(object sender, RoutedEventArgs e)
        {
            var closeBtn = e.OriginalSource as Button;
            if (closeBtn != null)
            {
                // Only clicks whose original source is the button named btnTabClose close a tab.
                if (closeBtn.Name == "btnTabClose")
                {
                    var closeTab = TelsaFen.Common.VisualDependency.FindVisualParent<TabItem>(closeBtn);
                    foreach (TabItem tabItem in this.Items)
                    {
                        // Header is typed object, so == compares references and matches the
                        // clicked tab itself.
                        if (closeTab.Header == tabItem.Header)
                        {
                            this.removeTabIndex = this.Items.IndexOf(tabItem);
                            if (closeTab.IsSelected)
                            {
                                // Only the selected tab fades out; any other tab is removed at
                                // once.
                                this.OnCloseAnimation(tabItem.Content as FrameworkElement);
                            }
                            else
                            {
                                this.OnRemoveTabItem(null, null);
                            }
                            break;
                        }
                    }
                }
            }
        }

        private void OnCloseAnimation(FrameworkElement element)
        {
            if (element != null)
            {
                var tab = element.Parent;
                // The content's parent is captured as the tab, which fades from 1 to 0.1 over 0.35
                // and is then removed by reference.
                AnimationHelper.DoublueAnimation(element, UIElement.OpacityProperty, 1, 0.1, 0.35, new System.Action<object, System.EventArgs>((s, a) => this.Items.Remove(tab)));
            }
            else
            {
                OnRemoveTabItem(null, null);
            }
        }

        private void OnShowAnimation(FrameworkElement element)
        {         
            // New content fades from 0 to 1 over 0.35.
            AnimationHelper.DoublueAnimation(element, UIElement.OpacityProperty, 0, 1, 0.35);
        }
        
        private void OnRemoveTabItem(object arg1, System.EventArgs arg2)
        {
            // Removes the index stored when closing started. Used only for immediate removal.
            this.Items.RemoveAt(this.removeTabIndex);
        }
    }
}
