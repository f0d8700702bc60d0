namespace FenroRen.ObjM.JsObj
{
    /// <summary>
    /// 服务器资源：在 ParamManager.RESOURCE + ResouceURI 下以 ObjInstanceId 存取
    /// </summary>
    public interface IJsResouce
    {
        /// <summary>
        /// 资源实例编号
        /// </summary>
        string ObjInstanceId { get; set; }

        /// <summary>
        /// 资源路径
        /// </summary>
        string ResouceURI { get; }

        /// <summary>
        /// 从服务器取回的同类资源复制到本对象
        /// </summary>
        void Set(IJsResouce other);
    }

    /// <summary>
    /// 有网络地址的资源（网关、服务器）
    /// </summary>
    public interface JsIAddr
    {
        string ip { get; }
    }
}
