/*
 * A configuration control keeps only the Id of its bound object.
 */
namespace FenroRen.ObjM.ExtendBusinessInterface
{
    /// <summary>
    /// 组态中绑定到一个监控对象的控件
    /// </summary>
    public interface IConfiguration
    {
        string ObjId { get; set; }
    }
}
