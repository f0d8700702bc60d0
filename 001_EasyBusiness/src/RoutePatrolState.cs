namespace EasyBusiness {

    /// <summary>
    /// 巡视路线状态
    /// </summary>
    public enum RoutePatrolState {
        /// <summary>
        /// 未启动
        /// </summary>
        No = 0,
        /// <summary>
        /// 启动中
        /// </summary>
        Yes = 1,
        /// <summary>
        /// 结束
        /// </summary>
        Finish = 2,
    }
}
