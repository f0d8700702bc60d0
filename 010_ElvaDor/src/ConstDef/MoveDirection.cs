/*
 * Lists four move directions, numbered one to four from left.
 */
namespace ElvaDor.ConstDef
{
    /// <summary>
    /// 移动方向
    /// </summary>
    public enum MoveDirection : byte
    {
        Left = 1,
        Up = 2,
        Right = 3,
        Down = 4,
    }
}
