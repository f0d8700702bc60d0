using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace SolteVan.Ctrl
{
     /// <summary>
    /// 提供选择项功能的树.
    /// </summary>
    public class TreeViewEx : TreeView
    {
        #region 构造函数

        /// <summary>
        /// The overrides below only call TreeView's, so this tree builds and prepares ordinary
        /// TreeViewItem containers.
        /// </summary>
        static TreeViewEx()
        {
        }

	
        /// <summary>
        /// Initializes a new instance of the <see cref="TreeViewEx"/> class.
        /// </summary>
        public TreeViewEx() : base()
        {

        }

	

        #endregion

        #region 重载
        
       
       /// <summary>
       /// Creates or identifies the element that is used to display the given item.
       /// </summary>
       /// <returns></returns>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return base.GetContainerForItemOverride();
        }

        /// <summary>
        /// Determines if the specified item is (or is eligible to be) its own container.
        /// </summary>
        /// <param name="item">The item to check.</param>
        /// <returns>
        /// true if the item is (or is eligible to be) its own container; otherwise, false.
        /// </returns>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return base.IsItemItsOwnContainerOverride(item);
        }

        /// <summary>
        /// Prepares the specified element to display the specified item.
        /// </summary>
        /// <param name="element">Element used to display the specified item.</param>
        /// <param name="item">Specified item.</param>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
        }

      

        /// <summary>
        /// 发送UI更新.
        /// </summary>
        private void SendUIRefresh()
        {
            // A synchronous Invoke of an empty delegate at Background priority returns only after
            // higher-priority dispatcher work, such as layout and rendering, has run.
            // Application.Current must be set, which holds only inside a WPF application.
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(delegate { }));
        }

        #endregion
    }
}
