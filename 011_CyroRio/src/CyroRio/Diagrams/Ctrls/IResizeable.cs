namespace CyroRio.Diagrams.Ctrls
{
    /// <summary>
    /// 
    /// <remarks>
    /// 实现接口后，控件为可调节大小
    /// </remarks>
    /// </summary>
    public interface IResizeable
    {
        /// <summary>
        /// Read-only, so each implementer decides whether it can be resized and callers cannot
        /// toggle it.
        /// </summary>
        bool IsResize { get; }
    }
}
