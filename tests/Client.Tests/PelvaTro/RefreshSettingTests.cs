using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PelvaTro.Ctrl;
using TelsaFen.Common;
using Xunit;

namespace Client.Tests.PelvaTro
{
    /// <summary>
    /// 013's refresh settings as RefreshSettingCtrl keeps them: one AutoRefreshConfig per screen
    /// type ("&lt;screen&gt;_RefreshConfig") in the config file, read back by its Id. The rest of 013
    /// (the configuration panels and ConfigurationRegister, which fills the designer's
    /// CtrlDrawManager; the chart-with-video grid; the time-range editors; the converters) is built
    /// on WPF types that Mono cannot load.
    /// </summary>
    public class RefreshSettingTests
    {
        [Fact]
        public void EachScreenKeepsItsOwnSettingAndUncheckingReplacesIt()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            try
            {
                XMLProcess xml = new XMLProcess(file);
                // Nothing saved yet: the control finds no setting and leaves auto refresh off.
                Assert.Empty(xml.Read<AutoRefreshConfig>());

                xml.Save(new AutoRefreshConfig("AlarmListCtrl_RefreshConfig") { IsAuto = true, Seconds = 30 });
                xml.Save(new AutoRefreshConfig("ReportView_RefreshConfig") { IsAuto = true, Seconds = 60 });
                // Unchecking saves the same screen's entry with IsAuto false.
                xml.Save(new AutoRefreshConfig("AlarmListCtrl_RefreshConfig") { IsAuto = false, Seconds = 30 });

                List<AutoRefreshConfig> saved = new XMLProcess(file).Read<AutoRefreshConfig>();
                Assert.Equal(2, saved.Count);
                AutoRefreshConfig alarms = saved.First(c => c.Id == "AlarmListCtrl_RefreshConfig");
                Assert.False(alarms.IsAuto);
                Assert.Equal(30, alarms.Seconds);
                AutoRefreshConfig report = saved.First(c => c.Id == "ReportView_RefreshConfig");
                Assert.True(report.IsAuto);
                Assert.Equal(60, report.Seconds);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
