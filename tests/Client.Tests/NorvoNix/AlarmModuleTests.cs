using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using NorvoNix.MenuCmd;
using Xunit;

namespace Client.Tests.NorvoNix
{
    /// <summary>
    /// How the alarm module is reached: its menu commands and pad, and the pages of the alarm tabs
    /// (AlarmTabCtrl builds them from /Easy/AlarmSetting/Register). The file is read as a file: loading
    /// it into the add-in tree would have other tests create the commands and pages, which need WPF.
    /// The module's own logic (the id-name, root and measurement-kind converters, the device alarm
    /// settings) sits in WPF types (IValueConverter, UserControl) that Mono cannot load.
    /// </summary>
    public class AlarmModuleTests
    {
        private static readonly Assembly NorvoNix = typeof(PEAlarmViewContent).Assembly;

        private static List<string> Classes(string path)
        {
            XElement addIn = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NorvoNix.addin")).Root;
            Assert.Equal("NorvoNix.dll", (string)addIn.Attribute("assembly"));
            return addIn.Elements("Path").Single(p => (string)p.Attribute("name") == path).Elements("Item")
                .Select(i => (string)i.Attribute("class")).ToList();
        }

        [Fact]
        public void TheAlarmMenuOpensTheViewsAndThePadShowsTheLiveAlarms()
        {
            List<Type> commands = Classes("/Workbench/MainMenu/AlarmManage").Select(c => NorvoNix.GetType(c, true)).ToList();
            Assert.Equal(new[] { "PEAlarmViewCommand", "PEAlarmConfigViewCommand", "PEAlarmMasterSlaveViewCommand" }, commands.Select(t => t.Name));
            Assert.All(commands, t => Assert.True(t.IsSubclassOf(typeof(AbstractMenuCommand))));
            Assert.True(NorvoNix.GetType(Assert.Single(Classes("/Workbench/Pads")), true).IsSubclassOf(typeof(AbstractPadContent)));
        }

        [Fact]
        public void TheAlarmTabsAreTheFiveSettingPagesInOrder()
        {
            // The pages (AbstractSetting) hold their WPF controls in fields, which Mono cannot load:
            // the compiler checks the names.
            string[] pages = { nameof(PEAlarmView), nameof(PEAlarmLinkageView), nameof(PEAlarmInquiryView), nameof(PEAlarmServerLinkageView), nameof(PEAlarmFilterView) };
            Assert.Equal(pages.Select(n => "NorvoNix.MenuCmd." + n), Classes("/Easy/AlarmSetting/Register"));
        }
    }
}
