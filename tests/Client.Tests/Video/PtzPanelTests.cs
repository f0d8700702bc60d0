using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FenroRen;
using Xunit;

namespace Client.Tests.Video
{
    /// <summary>
    /// The pan-tilt panel of the video view parses each button's Tag into a ControlType
    /// (Enum.Parse, ignoring case) on press and on release.
    /// </summary>
    public class PtzPanelTests
    {
        [Fact]
        public void EveryButtonOfThePanelNamesAControlType()
        {
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Client.sln")))
            {
                dir = dir.Parent;
            }
            XDocument panel = XDocument.Load(Path.Combine(dir.FullName, "008_SolteVan", "src", "Ctrl", "EasyPTZControl.xaml"));
            string[] tags = panel.Descendants().Select(e => (string)e.Attribute("Tag")).Where(t => t != null).ToArray();

            Assert.Equal(14, tags.Length);
            Assert.All(tags, tag => Enum.Parse(typeof(ControlType), tag, true));
        }
    }
}
