namespace FenroRen.Cache
{
    /// <summary>
    /// 数据源树的种类，决定一个监控对象节点下收哪些子对象
    /// </summary>
    public enum DataTreeType
    {
        /// <summary>
        /// 区域（国家、省、市、区县）
        /// </summary>
        Area,
        /// <summary>
        /// 区域和站点
        /// </summary>
        Station,
        /// <summary>
        /// 全部对象
        /// </summary>
        Device,
        /// <summary>
        /// 区域、站点下的视频设备
        /// </summary>
        Video,
        /// <summary>
        /// 区域、站点下的开关电源
        /// </summary>
        Power,
        /// <summary>
        /// 区域、站点下的4G摄像头
        /// </summary>
        FourGCamera,
        /// <summary>
        /// 区域、站点下的抓拍录像机
        /// </summary>
        FaceNvr,
        /// <summary>
        /// 区域、站点下的FSU
        /// </summary>
        FSU,
        /// <summary>
        /// 以下节点不从数据对象生成子节点：节点本身
        /// </summary>
        Self,
        /// <summary>
        /// 调用者自己添加子节点
        /// </summary>
        Custom,
        /// <summary>
        /// 用户组
        /// </summary>
        UserGroup
    }
}
