/*
 * Two directions stored as a short, Reverse as -1 and Forward as 1.
 */
namespace SolteVan.Ctrl
{
    public enum FlowDirection : short
    {
        Reverse = -1,
        Forward = 1
    }
}
