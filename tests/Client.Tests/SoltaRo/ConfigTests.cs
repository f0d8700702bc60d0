/*
 * Drives the configuration view's server-side jobs through UserManager, with one StandIn shared by
 * the class as xunit's class fixture. The scan period is written and read back by protocol path.
 * The mail settings are stored as a user parameter of type MailType; the test clears that type in
 * the local store first, so each Single assertion sees only its own rows. EmailInfo's validation
 * is checked through Error and the indexer. The menu check reads SoltaRo.addin as plain XML and
 * resolves its command classes by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Client.Tests.Core;
using FenroRen.ManagerBase;
using FenroRen.ObjM.JsObj;
using FenroRen.User.jsObj;
using FenroRen.User.Mananager;
using ICSharpCode.Core;
using SoltaRo.UI;
using TelsaFen.Common;
using Xunit;

namespace Client.Tests.SoltaRo
{
    /// <summary>
    /// The configuration view's jobs as its pages call them: the scan period kept on the server, the
    /// server's mail settings (remote management) with their rules, and the menu that opens the views.
    /// </summary>
    public class ConfigTests : IClassFixture<StandIn>
    {
        /// <summary>
        /// The same parameter type is used for saving, querying and clearing, so a change to it
        /// must reach all three.
        /// </summary>
        private const string MailType = "server_params_mail_smtp";

        /// <summary>
        /// QueryUserParams fills the passed lists: found gets the key-value sets and ids gets the
        /// instance ids.
        /// </summary>
        private static List<List<KeyValue>> StoredMail(List<string> ids)
        {
            List<List<KeyValue>> found = new List<List<KeyValue>>();
            UserManager.Instance.QueryUserParams(MailType, found, ids);
            return found;
        }

        [Fact]
        public void TheScanPeriodIsSavedOnTheServerAndReadBack()
        {
            // Saves 5 at the path as it stands; the read-back returns it as the string "5".
            UserManager.Instance.EditProtocol<int, string>("systemcfg/scan/priod", 5, null, null, null);
            Assert.Equal("5", UserManager.Instance.GetProtocol<object, string>("systemcfg/scan/priod", null, null, null, null));
        }

        [Fact]
        public void TheMailSettingsAreEveryonesAndASaveWithTheirIdReplacesThem()
        {
            // Clears earlier rows of this type directly in the store so that the later Single
            // assertions count only this test's rows.
            SqliteOper.Instance.Fun().RunCmd("delete from user_param where param_type = '" + MailType + "'");
            List<KeyValue> mail = new List<KeyValue> { new KeyValue("mail.smtp.host", "smtp.example.com"), new KeyValue("mail.smtp.port", "25") };
            // Saved for user 0, as PageRemoteManager does, and read back by the logged-in admin.
            JsUserParam saved = UserManager.Instance.SetUserParam(new JsUserParam("0", MailType, "server.params.mail.smtp", "", mail.ToJsonString()), "0");
            List<string> ids = new List<string>();
            Assert.Equal("smtp.example.com", Assert.Single(StoredMail(ids)).Single(k => k.name == "mail.smtp.host").value);
            // The id returned by the save is the one the query reports.
            Assert.Equal(saved.ObjInstanceId, Assert.Single(ids));

            mail[1].value = "465";
            // Passing the stored id makes the save replace the row, so the query still finds a
            // single set, now with port 465.
            UserManager.Instance.SetUserParam(new JsUserParam("0", MailType, "server.params.mail.smtp", ids[0], mail.ToJsonString()), "0");
            Assert.Equal("465", Assert.Single(StoredMail(new List<string>())).Single(k => k.name == "mail.smtp.port").value);
        }

        [Fact]
        public void MailSettingsNeedAHostAPortAndAnAddressAsUser()
        {
            EmailInfo info = new EmailInfo { user = "ops@example" };
            // Error joins one key per failing rule, with no separator: missing host, missing port,
            // and the user address.
            Assert.Equal("LNG_CustomKey676LNG_CustomKey677LNG_CustomKey679", info.Error);
            info.host = "smtp.example.com";
            info.port = "25";
            info.user = "ops@mail..example.com";
            // The indexer takes a property name and returns only that field's message.
            Assert.Equal("LNG_CustomKey679", info["User"]);
            info.user = "ops@example.com";
            Assert.Null(info.Error);
            // pswd has no rule, so it yields null.
            Assert.Null(info["pswd"]);
        }

        [Fact]
        public void TheMenuOpensTheConfigurationAndRoundTourViews()
        {
            // Read as a file: loading it into the program's add-in tree would have other tests create
            // the commands, whose voice registration needs WPF.
            XElement addIn = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SoltaRo.addin")).Root;
            Assert.Equal("SoltaRo.dll", (string)addIn.Attribute("assembly"));
            // Single fails unless the add-in file has exactly one ConfigManage menu path.
            XElement menu = addIn.Elements("Path").Single(p => (string)p.Attribute("name") == "/Workbench/MainMenu/ConfigManage");
            List<string> classes = menu.Elements("Item").Select(i => (string)i.Attribute("class")).ToList();
            // The order of the menu items is part of the check.
            Assert.Equal(new[] { "SoltaRo.MenuCmd.PEConfigViewCommand", "SoltaRo.MenuCmd.PEVideoRoundTourViewCommand" }, classes);
            // Names are resolved in the assembly that holds EmailInfo; an unknown name gives a
            // null type and fails the assertion.
            Assert.All(classes, c => Assert.True(typeof(EmailInfo).Assembly.GetType(c).IsSubclassOf(typeof(AbstractMenuCommand))));
        }
    }
}
