/*
 * Byte-backed time enums numbered from 1, so the default value 0 matches no member.
 */
using System;

namespace SolteVan.Ctrl
{
    public enum DisplayMode : byte
    {
        Hour = 1,
        HourMinute,
        HourMinuteSecond
    }

    public enum HintTimeType : byte
    {
        Second = 1,
        Minute,
        Hour
    }
    public enum ShowTimeType : byte
    {
        DateTime = 1,
        Hours
    }
}
