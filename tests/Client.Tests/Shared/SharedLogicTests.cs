/*
 * Exercises shared screen logic that produces a result without a live control. It covers
 * CommonFunction's password scoring, SplitDateTime's clamping and caret-driven stepping,
 * FlowLineHelper's path reversal, and HistoryChartDatas playback. It also covers CommandWords
 * registration, which is static and shared across tests, and IsFitAppLang reading the language
 * saved by XMLProcess. LinkUserFileOnUnix must run before anything is saved to the user file, so
 * that on Unix the file that is written and the file that is read are the same.
 */
using System;
using System.Collections.Generic;
using FenroRen.ObjM.JsObj;
using GARNOVIA.Common;
using SolteVan.Ctrl;
using SolteVan.Ctrl.VideoChart;
using SolteVan.Helper;
using TelsaFen.Common;
using Xunit;

namespace Client.Tests.Shared
{
    /// <summary>
    /// Logic of the shared screens that decides a result without a control: password strength,
    /// the date-time editor, the reversed flow line, history chart playback, voice command registration
    /// and the language read from the user's file.
    /// </summary>
    public class SharedLogicTests
    {
        [Fact]
        public void PasswordStrengthGrowsWithCharacterKindsAndLength()
        {
            // Digits alone score 0, six letters and digits score 1, eight score 2, and upper case,
            // lower case, digits and a symbol together score 4.
            Assert.Equal(0, CommonFunction.GetPasswordStrength("123456"));
            Assert.Equal(1, CommonFunction.GetPasswordStrength("abc123"));
            Assert.Equal(2, CommonFunction.GetPasswordStrength("abcdef12"));
            Assert.Equal(4, CommonFunction.GetPasswordStrength("Abc123!x"));
        }

        [Fact]
        public void DateTimeTextIsClampedToAValidDate()
        {
            SplitDateTime time = new SplitDateTime(DateTime.Now, TimeType.DatetTime);
            // 2001 is not a leap year, so day 30 becomes 28; hour 25 becomes 23 and minute 61
            // becomes 59, while the seconds are kept.
            time.ResetTime("2001-02-30 25:61:07");
            Assert.Equal("2001-02-28 23:59:07", time.DateTimeText);
            // Text that cannot be parsed falls back to 1901-01-01 00:00:00.
            time.ResetTime("not a date");
            Assert.Equal("1901-01-01 00:00:00", time.DateTimeText);
        }

        [Fact]
        public void TheCaretPicksTheFieldThatIsStepped()
        {
            SplitDateTime time = new SplitDateTime(new DateTime(2020, 1, 31, 10, 59, 0), TimeType.DatetTime);
            // In "2020-01-31 10:59:00" position 6 lies in the month, so the month is stepped;
            // January 31 plus one month clamps to February 29 because 2020 is a leap year.
            time.SelectionStart = 6;
            time.IncreaseTime(1);
            Assert.Equal("2020-02-29 10:59:00", time.DateTimeText);

            SplitDateTime clock = new SplitDateTime(new DateTime(2020, 1, 1, 10, 59, 0), TimeType.Time);
            // In "10:59:00" position 3 lies in the minutes, and 59 plus one carries into the hour,
            // giving 11:00:00.
            clock.SelectionStart = 3;
            clock.IncreaseTime(1);
            Assert.Equal("11:00:00", clock.TimeText);
        }

        [Fact]
        public void ThePathIsReversedWhenItsFirstGroupHoldsSeveralPoints()
        {
            // The points 0,0 1,1 | 2,2 3,3 come out in reverse order, starting with M3,3.
            Assert.Equal("M3,3 L2,2 1,1 L0,0", FlowLineHelper.ConvertReverseData("M0,0 1,1L2,2 3,3"));
        }

        [Fact]
        public void TheLastReadingOfASeriesIsPlayed()
        {
            HistoryChartDataModel series = new HistoryChartDataModel();
            HistoryChartDatas datas = new HistoryChartDatas(new List<HistoryChartDataModel> { series }, DateTime.Today, DateTime.Now);
            DateTime at = new DateTime(2020, 1, 1, 10, 0, 0);
            datas.AddData(series, new List<JsObjData> { new JsObjData { reportTime = at, value = "5" } });
            // MoveNext yields the reading's time and then null once the series has no readings
            // left.
            Assert.Equal(at, datas.MoveNext());
            Assert.Null(datas.MoveNext());
        }

        [Fact]
        public void AScreenActionIsRegisteredOnce()
        {
            // Commands is static and shared, so the count is compared with its value before the
            // test.
            int before = CommandWords.Commands.Count;
            CommandWords.AddCommand("open", "", "screen", "Tests.Screen", CommandAction.Open);
            CommandWords.AddCommand("open again", "", "screen", "Tests.Screen", CommandAction.Open);
            CommandWords.AddCommand("close", "", "screen", "Tests.Screen", CommandAction.Close);
            // The second Open on Tests.Screen is not added; the Close is added, so the count grows
            // by two.
            Assert.Equal(before + 2, CommandWords.Commands.Count);
            Assert.True(CommandWords.Commands.Find(item => item.CommandText == "open").IsCommand);
        }

        [Fact]
        public void TheLanguageComesFromTheUsersFile()
        {
            // Must run before the save so that the written file and the file IsFitAppLang reads
            // are the same.
            LinkUserFileOnUnix();
            new XMLProcess(GarnoViaXmlPath.UserXmlFilePath).Save(new AppLang { Lang = "English" });
            Assert.Equal("English", IsFitAppLang.LangName);
            Assert.False(IsFitAppLang.IsChinese);
        }

        /// <summary>
        /// The program names its user file "xml\users.xml" (a Windows path). Under Mono the XML
        /// reader takes the backslash as a separator while file writes keep it in the name, so
        /// both names are made to point at one file.
        /// </summary>
        internal static void LinkUserFileOnUnix()
        {
            // On Windows the backslash is the separator, so both names already point at the same
            // file.
            if (System.IO.Path.DirectorySeparatorChar == '\\')
            {
                return;
            }
            string literal = GarnoViaXmlPath.UserXmlFilePath;
            string folder = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "xml");
            System.IO.Directory.CreateDirectory(folder);
            new XMLProcess(literal);
            // -sf replaces any link left by an earlier run, and WaitForExit makes sure the link
            // exists before the caller saves.
            System.Diagnostics.Process.Start("ln", "-sf \"" + literal + "\" \"" + System.IO.Path.Combine(folder, "users.xml") + "\"").WaitForExit();
        }
    }
}
