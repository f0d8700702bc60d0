/*
 * Page sizes whose values equal the row counts in their names, 10 to 100.
 */
namespace SolteVan.Ctrl
{
    public enum PageSize
    {
        SizeOf10 = 10,
        SizeOf20 = 20,
        SizeOf25 = 25,
        SizeOf30 = 30,
        SizeOf50 = 50,
        SizeOf100 = 100
    }
}
