/*
 * Tests the two ways data turns into objects: a JToken read through ObjectJsonSerializer, and rows
 * from SqliteOper.GetLstFromDB mapped onto properties by column name.
 */
using System;
using System.Collections.Generic;
using FenroRen.ManagerBase;
using FenroRen.User.jsObj;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Client.Tests.Core
{
    /// <summary>
    /// The JSON serialiser that ManagerRemote reads server results with, and the local SQLite store.
    /// </summary>
    public class StoreTests
    {
        [Fact]
        public void ServerResultIsReadIntoObjects()
        {
            JToken result = JToken.Parse("[{\"groupId\":3,\"groupName\":\"ops\",\"groupType\":2}]");
            List<JsUserGroup> groups = result.ToObject<List<JsUserGroup>>(new ObjectJsonSerializer { DateFormatString = "yyyy-MM-dd HH:mm:ss" });
            Assert.Equal(3, groups[0].groupId);
            Assert.Equal("ops", groups[0].groupName);
        }

        [Fact]
        public void RowsAreMappedToPropertiesByColumnName()
        {
            // A GUID-based name keeps the table apart from existing ones. The finally block drops
            // it even when an assertion fails.
            string table = "t" + Guid.NewGuid().ToString("N");
            SqliteOper store = SqliteOper.Instance;
            store.Fun().RunCmd("create table " + table + " (paramId integer, paramType text, paramValue text, other text)");
            try
            {
                // Column other has no matching property and must be skipped. A null paramValue
                // must come back as null.
                store.Fun().RunCmd("insert into " + table + " values (5, 'alarmfilter', null, 'x')");
                List<JsUserParam> rows = store.GetLstFromDB<JsUserParam>("select * from " + table);
                Assert.Equal(5, rows[0].paramId);
                Assert.Equal("alarmfilter", rows[0].paramType);
                Assert.Null(rows[0].paramValue);
                // A query that returns no rows gives an empty list, not null.
                Assert.Empty(store.GetLstFromDB<JsUserParam>("select * from " + table + " where paramId = 6"));
            }
            finally
            {
                store.Fun().RunCmd("drop table " + table);
            }
        }

        public class Flags { public bool isOn { get; set; } public int? total { get; set; } }

        [Fact]
        public void IntegerColumnsFillBoolAndNullableProperties()
        {
            // SQLite returns the values as integers, so 1 and 0 must fill bool as true and false,
            // and 7 and 8 must fill int?. The test expects the rows in select order.
            List<Flags> rows = SqliteOper.Instance.GetLstFromDB<Flags>("select 1 isOn, 7 total union all select 0, 8");
            Assert.Equal(2, rows.Count);
            Assert.True(rows[0].isOn);
            Assert.Equal(8, rows[1].total);
        }
    }
}
