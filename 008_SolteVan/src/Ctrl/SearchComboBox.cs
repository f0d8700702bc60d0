/*
 * An editable combo box that filters its items as the user types. When DataSource is set, each
 * item's DisplayMemberPath value is cached, and typing narrows ItemsSource to items whose cached
 * text contains the typed text, matched case-sensitively. A single match is selected, and no match
 * clears the selection and turns the border red. A flag set in PreviewKeyDown and read in
 * TextChanged limits filtering to text changes that follow a key press.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TelsaFen.Common;
using System.Windows.Input;


namespace SolteVan.Ctrl
{
    public class SearchComboBox : ComboBox
    {
        /// <summary>
        /// Every change goes through DataSourcePropertyChanged, so assigning a new collection
        /// rebuilds the search cache and resets ItemsSource.
        /// </summary>
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register("DataSource", typeof(IEnumerable), typeof(SearchComboBox),
               new FrameworkPropertyMetadata(null, DataSourcePropertyChanged));

        public IEnumerable DataSource
        {
            get { return (IEnumerable)GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        /// <summary>
        /// Keyed by the item itself, so items that compare equal share one entry, and the last
        /// one's text wins through the indexer.
        /// </summary>
        private Dictionary<object, string> dicItemSearchText;
        static SearchComboBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SearchComboBox), new FrameworkPropertyMetadata(typeof(SearchComboBox)));
        }

        public SearchComboBox()
        {
            // Editable mode is what provides the inner TextBox that OnApplyTemplate hooks for
            // typing.
            this.IsEditable = true;
            this.IsReadOnly = false;
            this.DropDownOpened += new EventHandler(SearchComboBox_DropDownOpened);
            this.DropDownClosed += new EventHandler(SearchComboBox_DropDownClosed);
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // If no TextBox is found, no handlers are attached and the control never filters.
            TextBox txt = TelsaFen.Common.VisualDependency.FindVisualChildren<TextBox>(this);
            if (null != txt)
            {
                txt.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                txt.PreviewKeyDown += new KeyEventHandler(txt_PreviewKeyDown);
                txt.TextChanged += new TextChangedEventHandler(txt_TextChanged);
            }
        }
        private void SearchComboBox_DropDownOpened(object sender, EventArgs e)
        {
            // Opening the list restores the full DataSource and discards any filtered list.
            this.ItemsSource = DataSource;
        }
        private void SearchComboBox_DropDownClosed(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Consumed and cleared by the next TextChanged, so only the first text change after a key
        /// press runs a search.
        /// </summary>
        bool isKeyDownInput = false;
        void txt_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any text change opens the list. Opening it raises DropDownOpened, which resets
            // ItemsSource before SearchItems narrows it again.
            if (!this.IsDropDownOpen)
            {
                this.IsDropDownOpen = true;
            }
            if (isKeyDownInput)
            {
                isKeyDownInput = false;
                TextBox txt = sender as TextBox;
                SearchItems(txt.Text);
            }
        }
        private void txt_KeyDown(object sender, KeyEventArgs e)
        {

        }
        void txt_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            isKeyDownInput = true;
        }

        internal void OnDataSourceChanged()
        {
            this.ItemsSource = DataSource;
            SetSearchText();
        }
        private void SetSearchText()
        {
            // A fresh dictionary drops items from the previous source. It stays empty when
            // DisplayMemberPath is unset.
            dicItemSearchText = new Dictionary<object, string>();
            if (null != DataSource && !string.IsNullOrEmpty(this.DisplayMemberPath))
            {
                IEnumerator emu = this.DataSource.GetEnumerator();
                if (null != emu)
                {
                    while (emu.MoveNext())
                    {
                        object obj = emu.Current;
                        string propVal = ReflexHelper.GetPropertyValue(obj, this.DisplayMemberPath);
                        dicItemSearchText[obj] = propVal;
                    }
                }
            }
        }
        private void SearchItems(string text)
        {
            if (null != DataSource && !string.IsNullOrEmpty(this.DisplayMemberPath))
            {
                // The normal border is restored first, so a red border from an earlier miss clears
                // once a search finds matches again.
                this.BorderBrush = new SolidColorBrush(SolteVan.Helper.GarnoViaAppSkin.NormalBorderColor);
                if (!string.IsNullOrEmpty(text))
                {
                    IList newItems = new System.Collections.ArrayList();
                    foreach (KeyValuePair<object, string> item in dicItemSearchText)
                    {
                        // For example, the text "an" matches "Banana" but not "Anna", because
                        // Contains compares ordinally and is case-sensitive.
                        if (item.Value.Contains(text))
                        {
                            newItems.Add(item.Key);
                        }
                    }
                    this.ItemsSource = newItems;
                    // A lone match is selected automatically. With two or more matches, the
                    // selection is left as it was.
                    if (newItems.Count == 1)
                    {
                        this.SelectedItem = newItems[0];
                    }
                    else if (newItems.Count == 0)
                    {
                        this.SelectedItem = null;
                        this.BorderBrush = System.Windows.Media.Brushes.Red;
                    }
                }
                else
                {
                    // Clearing the text shows the whole source again without changing the
                    // selection.
                    this.ItemsSource = this.DataSource;
                }

            }
        }
        private static void DataSourcePropertyChanged(DependencyObject dObj, DependencyPropertyChangedEventArgs e)
        {
            SearchComboBox searchComboBox = dObj as SearchComboBox;
            if (null != searchComboBox)
            {
                searchComboBox.OnDataSourceChanged();
            }
        }
    }
}
