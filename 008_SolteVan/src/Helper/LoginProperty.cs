namespace SolteVan.Helper
{
    /// <summary>
    /// 登录界面显示的公司名、标题和图标，由启动登录的模块设置
    /// </summary>
    public static class LoginProperty
    {
        static LoginProperty()
        {
            CompanyName = string.Empty;
            LoginTitle = string.Empty;
        }

        /// <summary>
        /// 公司名称
        /// </summary>
        public static string CompanyName { get; set; }

        /// <summary>
        /// 登录标题
        /// </summary>
        public static string LoginTitle { get; set; }

        /// <summary>
        /// 登录图标地址
        /// </summary>
        public static string LoginIconUri { get; set; }
    }
}
