/*
 * Lists five size options for a board control, numbered from one.
 */
namespace ElvaDor.ConstDef
{
    /// <summary>
    /// 画面控件尺寸
    /// </summary>
    public enum BoardSizeEnm : byte
    {
        Small = 1,
        Middle = 2,
        Wide = 3,
        High = 4,
        Large = 5,
    }
}
