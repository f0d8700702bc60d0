/*
 * Two severity scales: LOGLEVEL numbered from zero upward, and byte-sized MsgLevel using 1, 2 and
 * 4.
 */
namespace TelsaFen.Common
{
    public enum LOGLEVEL
    {
        LOG_DEBUG = 0,
        LOG_INFO,
        LOG_WARNING,
        LOG_ERROR,
        LOG_FATAL
    }

    public enum MsgLevel : byte
    {
        Error = 1,
        Waring = 2,
        Info = 4,
    }
}
