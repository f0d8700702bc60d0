/*
 * Grid cell sizing kinds Auto, Fill and MainFill, byte values 0 to 2.
 */
namespace SolteVan.Ctrl
{
    public enum GridCell : byte
    {
        Auto = 0,
        Fill = 1,
        MainFill = 2
    }
}
