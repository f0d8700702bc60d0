namespace PelvaTro.Interface
{
    /// <summary>
    /// 导航控件：导航对象改变时刷新，或清空显示
    /// </summary>
    public interface INavigationControl
    {
        /// <summary>
        /// 清空显示
        /// </summary>
        void Clear();

        /// <summary>
        /// 导航对象改变
        /// </summary>
        void OnNavigateChanged();
    }
}
