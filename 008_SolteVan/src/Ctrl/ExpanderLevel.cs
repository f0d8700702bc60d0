/*
 * Expander levels stored as a short: No is -1, All is 0, First to Five are 1 to 5.
 */
namespace SolteVan.Ctrl
{
    public enum ExpanderLevel : short
    {
        No = -1,
        All = 0,
        First = 1,
        Second = 2,
        Third = 3,
        Four = 4,
        Five = 5
    }
}
