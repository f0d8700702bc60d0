/*
 * Adds bulk insert and remove to an observable collection. Both methods change the inner Items
 * list directly and then raise a single Reset notification instead of one event per item. Both
 * cast Items to List<T> and depend on that cast succeeding.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace SolteVan.Ctrl
{
    public class ObservableCollectionEx<T> : ObservableCollection<T>
    {
        public void RemoveRange(int index, int count)
        {
            // Throws if called from a CollectionChanged handler while other handlers are attached,
            // which keeps listeners from seeing the list change under them.
            CheckReentrancy();
            var rangeList = this.Items as List<T>;
            rangeList.RemoveRange(index, count);
            this.OnReset();
        }

        /// <summary>
        /// ObservableCollection分批刷新数据
        /// </summary>
        /// <param name="index"></param>
        /// <param name="collection"></param>
        public void InsertRange(int index, IEnumerable<T> collection)
        {
            CheckReentrancy();
            var rangeList = this.Items as List<T>;
            rangeList.InsertRange(index, collection);

            this.OnReset();
        }

        /// <summary>
        /// ObservableCollection分批刷新数据
        /// </summary>
        private void OnReset()
        {
            // These are the property names ObservableCollection raises itself, so bindings to the
            // count and the indexer refresh.
            OnPropertyChanged("Count");
            OnPropertyChanged("Item[]");
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        private void OnPropertyChanged(string propertyName)
        {
            this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
    }
}
