// Stand-in for the chart library's RenderAs (namespace Visifire.Charts): how a series is drawn,
// with the library's names.
namespace Visifire.Charts
{
    public enum RenderAs
    {
        Column,
        Line
    }
}
