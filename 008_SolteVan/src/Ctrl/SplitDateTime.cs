/*
 * Holds one DateTime and steps a single field of it, chosen from a caret index in its formatted
 * text. Writing SelectionStart maps the index to a field name in tag. It uses the "HH:mm:ss"
 * layout when type is TimeType.Time and "yyyy-MM-dd HH:mm:ss" when type is TimeType.DatetTime.
 * IncreaseTime then adds to that field. The ResetTime overloads take or parse components and clamp
 * each into range before rebuilding CurrentTime, so a caller sets SelectionStart, resets, then
 * increases.
 */
using System;

namespace SolteVan.Ctrl
{
    public class SplitDateTime
    {
        /// <summary>
        /// Names the field used by IncreaseTime. While it is empty, or holds a name the switch does
        /// not list, IncreaseTime leaves CurrentTime unchanged.
        /// </summary>
        private string tag = string.Empty;
        /// <summary>
        /// Compared with the TimeType constants; any other string leaves tag untouched when
        /// SelectionStart is written.
        /// </summary>
        private string type = string.Empty;
        public int Year
        {
            get { return CurrentTime.Year; }
        }
        public int Month
        {
            get { return CurrentTime.Month; }
        }
        public int Day
        {
            get { return CurrentTime.Day; }
        }
        public int Hour
        {
            get { return CurrentTime.Hour; }
        }
        public int Minute
        {
            get { return CurrentTime.Minute; }
        }
        public int Second
        {
            get { return CurrentTime.Second; }
        }

        private int selectionStart;
        public int SelectionStart
        {
            set
            {
                selectionStart = value;

                if (type.Equals(TimeType.Time))
                {
                    // In "HH:mm:ss", the colon after the hour (index 2) counts with the minutes
                    // and index 5 starts the seconds, so index 3 selects Minute. A negative index
                    // falls through to Second.
                    if (selectionStart >= 0 && selectionStart < 2)
                    {
                        tag = "Hour";
                    }
                    else if (selectionStart >= 2 && selectionStart < 5)
                    {
                        tag = "Minute";
                    }
                    else
                    {
                        tag = "Second";
                    }
                }
                else if (type.Equals(TimeType.DatetTime))
                {
                    // DateTime mode expects "yyyy-MM-dd HH:mm:ss". Index 4, the first dash,
                    // counts as part of the year.
                    if (selectionStart >= 0 && selectionStart < 5)
                    {
                        tag = "Year";
                    }
                    else if (selectionStart >= 5 && selectionStart < 8)
                    {
                        tag = "Month";
                    }
                    else if (selectionStart >= 8 && selectionStart < 11)
                    {
                        tag = "Day";
                    }
                    else if (selectionStart >= 11 && selectionStart < 14)
                    {
                        tag = "Hour";
                    }
                    else if (selectionStart >= 14 && selectionStart < 17)
                    {
                        tag = "Minute";
                    }
                    else
                    {
                        tag = "Second";
                    }
                }
            }
        }

        public DateTime CurrentTime { get; set; }

        private string timeText;
        public string TimeText
        {
            get { return CurrentTime.ToString("HH:mm:ss"); }
            set { timeText = value; }
        }
        public string DateTimeText
        {
            get { return CurrentTime.ToString("yyyy-MM-dd HH:mm:ss"); }
        }

        public SplitDateTime(DateTime dt, string type)
        {
            this.CurrentTime = dt;
            this.type = type;
        }

        /// <summary>
        /// 重新设置时间
        /// </summary>
        /// <param name="hour"></param>
        /// <param name="minute"></param>
        /// <param name="second"></param>
        public void ResetTime(int hour, int minute, int second)
        {
            this.ResetTime(this.CurrentTime.Year, this.CurrentTime.Month, this.CurrentTime.Day, hour, minute, second);
        }

        /// <summary>
        /// 重新设置时间
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="day"></param>
        /// <param name="hour"></param>
        /// <param name="minute"></param>
        /// <param name="second"></param>
        public void ResetTime(int year, int month, int day, int hour, int minute, int second)
        {
            // Each component is clamped rather than rejected: year 2100 becomes 2099, month 0
            // becomes 1, day 31 in month 4 becomes 30, and hour 25 becomes 23.
            year = year > 2099 ? 2099 : year < 1901 ? 1901 : year;
            month = month > 12 ? 12 : month < 1 ? 1 : month;
            // The day limit needs the year and month already clamped, since GetMonthLastDay builds
            // a DateTime from them.
            int monthLastDay = GetMonthLastDay(year, month);
            day = day > monthLastDay ? monthLastDay : day < 1 ? 1 : day;
            hour = hour > 23 ? 23 : hour < 0 ? 0 : hour;
            minute = minute > 59 ? 59 : minute < 0 ? 0 : minute;
            second = second > 59 ? 59 : second < 0 ? 0 : second;
            this.CurrentTime = new DateTime(year, month, day, hour, minute, second);
        }

        public void ResetTime(string timeText)
        {
            // int.TryParse writes 0 on failure, so an unparseable part becomes 0. In Time mode,
            // missing parts are 0, so "7:5" gives 07:05:00 on CurrentTime's date. In the other
            // mode, each of the date and time groups is read only when the string has exactly one
            // space and the group has exactly three parts; the date splits on '-' or '/'. Unread
            // parts keep the defaults: year 1901, month 1, day 1, midnight.
            int year = 1901;
            int month = 1;
            int day = 1;
            int hour = 0;
            int minute = 0;
            int second = 0;

            if (this.type == "Time")
            {
                string[] timeArray = timeText.Split(':');
                if (timeArray.Length >= 1)
                {
                    int.TryParse(timeArray[0], out hour);
                }
                if (timeArray.Length >= 2)
                {
                    int.TryParse(timeArray[1], out minute);
                }
                if (timeArray.Length >= 3)
                {
                    int.TryParse(timeArray[2], out second);
                }
                ResetTime(hour, minute, second);
            }
            else
            {
                string[] textArray = timeText.Split(' ');
                if (textArray.Length == 2)
                {
                    string[] dateArray = textArray[0].Split('-', '/');
                    string[] timeArray = textArray[1].Split(':');

                    if (dateArray.Length == 3)
                    {
                        int.TryParse(dateArray[0], out year);
                        int.TryParse(dateArray[1], out month);
                        int.TryParse(dateArray[2], out day);
                    }
                    if (timeArray.Length == 3)
                    {
                        int.TryParse(timeArray[0], out hour);
                        int.TryParse(timeArray[1], out minute);
                        int.TryParse(timeArray[2], out second);
                    }
                }
                ResetTime(year, month, day, hour, minute, second);
            }
        }

        /// <summary>
        /// 时间自增减
        /// </summary>
        /// <param name="value">自增值（负值为自减）</param>
        public void IncreaseTime(int value)
        {
            // The DateTime Add methods carry into larger fields: stepping Minute up from 10:59
            // gives 11:00, and stepping Hour up from 23:00 moves to the next day at 00:00.
            switch (tag)
            {
                case "Year":
                    this.CurrentTime = this.CurrentTime.AddYears(value);
                    break;
                case "Month":
                    this.CurrentTime = this.CurrentTime.AddMonths(value);
                    break;
                case "Day":
                    this.CurrentTime = this.CurrentTime.AddDays(value);
                    break;
                case "Hour":
                    this.CurrentTime = this.CurrentTime.AddHours(value);
                    break;
                case "Minute":
                    this.CurrentTime = this.CurrentTime.AddMinutes(value);
                    break;
                case "Second":
                    this.CurrentTime = this.CurrentTime.AddSeconds(value);
                    break;
            }
        }

        public static int GetMonthLastDay(int year, int month)
        {
            // Goes to the first of the next month and back one day, so month 2 of a leap year
            // gives 29 and month 4 gives 30. The month must already be within 1 to 12, since the
            // DateTime constructor rejects any other value.
            DateTime dt = new DateTime(year, month, 1);
            dt = dt.AddMonths(1);
            dt = dt.AddDays(-1);
            return dt.Day;
        }
    }

    /// <summary>
    /// Holds the two type strings that SplitDateTime compares against; ResetTime(string) compares
    /// with the literal "Time" directly.
    /// </summary>
    public class TimeType
    {
        public const string Time = "Time";
        public const string DatetTime = "DateTime";
    }
}
