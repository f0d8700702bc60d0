/*
 * Encodes flow direction as a sign: reverse is -1, forward is 1.
 */
namespace ElvaDor.Ctrls
{
    /// <summary>
    /// 流动方向
    /// </summary>
    public enum FlowDirection : int
    {
        Reverse = -1,
        Forward = 1,
    }
}
