/*
 * Range value types Integer = 1 and Decimal = 2. The default value 0 matches no member.
 */
namespace SolteVan.Ctrl
{
    public enum RangeDataType
    {
        Integer = 1,
        Decimal = 2
    }
}
