using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using EasyPicMap.Manager;
using EasyPicMap.MenuCmd;
using EasyPicMap.Model;
using ICSharpCode.Core;
using Xunit;

namespace Client.Tests.EasyPicMap
{
    /// <summary>
    /// The face map's menu command and the recorder's face-search reply. FaceSearchManager's
    /// constructor makes its result list of FaceImageFileInfo, whose picture is a BitmapImage
    /// (PresentationCore, which Mono lacks): the reply is read on an instance made without it. For
    /// the same reason the search run, the track points and the face alarms (FaceAlarmManager holds
    /// Buttons, FaceAlarm BitmapImages) cannot run here.
    /// </summary>
    public class FaceSearchTests
    {
        private const string Reply = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<FCSearchResult version=""1.0"" xmlns=""http://www.std-cgi.com/ver20/XMLSchema"">
<searchID>A1</searchID><responseStatus>true</responseStatus><numOfMatches>2</numOfMatches><totalMatches>31</totalMatches>
<MatchList>
<MatchElement><snapTime>2020-01-02T03:04:05</snapTime><facePicURL>http://127.0.0.1/pic/1.jpg</facePicURL><similarity>0.91</similarity><channelID>3</channelID></MatchElement>
<MatchElement><snapTime>2020-01-02T03:05:00</snapTime><facePicURL>http://127.0.0.1/pic/2.jpg</facePicURL><similarity>0.87</similarity><channelID>4</channelID></MatchElement>
</MatchList>
</FCSearchResult>";

        private static FCSearchResult Read(string xml)
        {
            FaceSearchManager manager = (FaceSearchManager)FormatterServices.GetUninitializedObject(typeof(FaceSearchManager));
            return manager.GetFCSearchResultUrl(xml);
        }

        [Fact]
        public void TheMainMenuOpensTheFaceMap()
        {
            // Read as a file, as 003's: creating the command registers its voice phrases (System.Speech).
            XElement addIn = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EasyPicMap.addin")).Root;
            XElement item = addIn.Elements("Path").Single(p => (string)p.Attribute("name") == "/Workbench/MainMenu").Elements("Item").Single();
            Type type = typeof(AIMapFaceViewCommand).Assembly.GetType((string)item.Attribute("class"));
            Assert.True(type.IsSubclassOf(typeof(AbstractMenuCommand)));
            // The permission screen finds the command's add-in file by the assembly the command names.
            AIMapFaceViewCommand command = (AIMapFaceViewCommand)FormatterServices.GetUninitializedObject(type);
            Assert.Equal((string)addIn.Attribute("assembly"), command.AssemblyName);
        }

        [Fact]
        public void ARecorderReplyGivesItsPageOfMatches()
        {
            FCSearchResult result = Read(Reply);
            Assert.Equal(new[] { 2, 31 }, new[] { result.numOfMatches, result.totalMatches });
            Assert.Equal(new[] { "http://127.0.0.1/pic/1.jpg", "http://127.0.0.1/pic/2.jpg" }, result.MatchList.Select(m => m.facePicURL));
            Assert.Equal(new[] { 3, 4 }, result.MatchList.Select(m => m.channelID));
            Assert.Equal(0.91, result.MatchList[0].similarity);
            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), result.MatchList[0].snapTime);
        }

        [Fact]
        public void AReplyWhoseNamespaceStaysOrThatIsBrokenGivesNoResult()
        {
            Assert.Null(Read(Reply.Replace(@"version=""1.0"" xmlns=""http://www.std-cgi.com/ver20/XMLSchema""", @"xmlns=""http://www.std-cgi.com/ver20/XMLSchema"" version=""1.0""")));
            Assert.Null(Read(Reply.Substring(0, 200)));
            Assert.Null(Read(string.Empty));
        }
    }
}
