/*
 * CommandAction lists the commands, each tagged with a language key through EnumDisplayName.
 * TimeInterval lists interval choices whose values, 5, 10, 30, 60 and 120, match the minute counts
 * in their names.
 */
namespace SolteVan.Ctrl
{
    public enum CommandAction
    {
        [TelsaFen.Common.EnumDisplayName("LNG_CloseInterface")]
        Close = -1,
        [TelsaFen.Common.EnumDisplayName("LNG_OpenInterface")]
        Open = 0,
        /// <summary>
        /// Add takes no explicit value, so it follows Open = 0 and is 1. Edit is 2, Delete 3,
        /// Search 4 and Locate 5.
        /// </summary>
        [TelsaFen.Common.EnumDisplayName("LNG_Add")]
        Add,
        [TelsaFen.Common.EnumDisplayName("LNG_Edit")]
        Edit,
        [TelsaFen.Common.EnumDisplayName("LNG_Delete")]
        Delete,
        [TelsaFen.Common.EnumDisplayName("LNG_Search")]
        Search,
        [TelsaFen.Common.EnumDisplayName("LNG_Seek")]
        Locate
    }
    public enum TimeInterval
    {
        FiveMin = 5,
        TenMin = 10,
        ThirtyMin = 30,
        OneHour = 60,
        TwoHour = 120
    }
}
