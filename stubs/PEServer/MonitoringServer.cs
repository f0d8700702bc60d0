// Stands in for the monitoring server (which commands gateways, FSUs and cameras, so is not rebuilt):
// JSON records in memory per resource path, served over REST the way FenroRen's ManagerRemote calls it,
// and the push channel (WebSocketHub) at /websocket on the same port. Mono's HttpListener cannot accept
// WebSockets, so one TcpListener reads the plain HTTP/1.1 requests itself.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PEServer
{
    /// <summary>
    /// REST on http://127.0.0.1:port/, WebSocket on ws://127.0.0.1:port/websocket.
    /// GET lists a path or returns one record, POST adds (an id is assigned when missing), PUT replaces
    /// (a single value PUT is kept as the path's setting, which GET then returns), DELETE removes; every call needs Basic credentials (a user name, its password MD5), asked for
    /// with a 401 challenge. Repeated slashes in a path count as one.
    /// </summary>
    public class MonitoringServer
    {
        private const string Alarms = "alarm";
        private const string Users = "user";
        private const string Permissions = "permission";
        private const string RelatePermissions = "usergroup/relatepermission";
        private const string MeteValues = "metes/values";
        private const string AlarmsPerHour = "alarmstatistics/history";

        private readonly Dictionary<string, List<JObject>> store = new Dictionary<string, List<JObject>>();
        private readonly Dictionary<string, string> idKeys = new Dictionary<string, string>();
        private readonly Dictionary<string, JValue> settings = new Dictionary<string, JValue>();
        private readonly List<JObject> alarmLog = new List<JObject>();
        private int alarmSeq;
        private TcpListener listener;
        private WebSocketHub hub;

        public void Start(int port, string seedPath)
        {
            if (seedPath != null)
            {
                JObject seed = JObject.Parse(File.ReadAllText(seedPath));
                foreach (JProperty p in ((JObject)seed["ids"]).Properties())
                {
                    idKeys[p.Name.ToLowerInvariant()] = (string)p.Value;
                }
                foreach (JProperty p in ((JObject)seed["data"]).Properties())
                {
                    store[p.Name.ToLowerInvariant()] = p.Value.Children<JObject>().ToList();
                }
            }
            hub = new WebSocketHub(Login);
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
            hub.Stop();
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        /// <summary>
        /// One request per connection (the answer says Connection: close); an Upgrade request to
        /// /websocket becomes a push channel and keeps the connection.
        /// </summary>
        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream s = client.GetStream();
                    string[] lines = WebSocketHub.ReadHead(s)?.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    if (lines == null || lines.Length == 0)
                    {
                        return;
                    }
                    string[] first = lines[0].Split(' ');
                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    foreach (string[] h in lines.Skip(1).Select(l => l.Split(new[] { ':' }, 2)).Where(h => h.Length == 2))
                    {
                        headers[h[0].Trim().ToLowerInvariant()] = h[1].Trim();
                    }
                    string[] target = first[1].Split(new[] { '?' }, 2);
                    string path = string.Join("/", Uri.UnescapeDataString(target[0]).ToLowerInvariant().Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
                    if (headers.ContainsKey("upgrade") && path == "websocket")
                    {
                        hub.Serve(s, headers["sec-websocket-key"]);
                        return;
                    }
                    if (headers.ContainsKey("expect"))
                    {
                        Write(s, "HTTP/1.1 100 Continue\r\n\r\n", new byte[0]);
                    }
                    string length;
                    byte[] body = headers.TryGetValue("content-length", out length) ? WebSocketHub.Read(s, int.Parse(length)) : new byte[0];
                    headers.TryGetValue("authorization", out string auth);
                    Answer(s, first[0], path, HttpUtility.ParseQueryString(target.Length > 1 ? target[1] : ""), auth, Encoding.UTF8.GetString(body ?? new byte[0]));
                }
                catch (Exception)
                {
                }
            }
        }

        private void Answer(Stream s, string verb, string path, NameValueCollection query, string auth, string text)
        {
            JToken id = null;
            try
            {
                JToken request = text.Trim().Length == 0 ? null : JToken.Parse(text);
                // JSON-RPC envelope (the client's): the record is in params
                JToken body = request is JObject && request["jsonrpc"] != null ? request["params"] : request;
                id = request is JObject ? request["id"] : null;
                if (auth == null || !auth.StartsWith("Basic ") || !Authorized(Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6)))))
                {
                    throw new Refusal(401, "wrong user name or password");
                }
                JToken result;
                lock (store)
                {
                    result = Handle(verb, path, query, body);
                }
                Reply(s, 200, new JObject { ["jsonrpc"] = "2.0", ["id"] = id, ["result"] = result });
            }
            catch (Exception e)
            {
                Refusal r = e as Refusal;
                Reply(s, r == null ? 400 : r.Status, new JObject
                {
                    ["jsonrpc"] = "2.0", ["id"] = id,
                    ["error"] = new JObject { ["code"] = r == null ? -32600 : r.Status, ["message"] = e.Message }
                });
            }
        }

        private static void Reply(Stream s, int status, JObject answer)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
            Write(s, "HTTP/1.1 " + status + (status == 200 ? " OK" : " Refused") + "\r\n"
                + (status == 401 ? "WWW-Authenticate: Basic realm=\"PEServer\"\r\n" : "")
                + "Content-Type: application/json; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n", bytes);
        }

        private static void Write(Stream s, string head, byte[] body)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(head).Concat(body).ToArray();
            s.Write(bytes, 0, bytes.Length);
        }

        private JToken Handle(string verb, string path, NameValueCollection query, JToken body)
        {
            JObject wrap = body as JObject;
            if (wrap != null && wrap.Count == 2 && wrap.Property("obj") != null && wrap.Property("userName") != null)
            {
                body = wrap["obj"];   // ManagerRemote.JsResourceEdit {obj, userName}
            }
            else if (wrap != null && wrap.Count == 1 && wrap.First.First is JArray)
            {
                body = wrap.First.First;   // a list in a one-member wrapper ({permissionRelates: [...]})
            }
            int cut = path.LastIndexOf('/');
            string parent = cut < 0 ? "" : path.Substring(0, cut), last = path.Substring(cut + 1);
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            switch (verb + " " + path)
            {
                case "GET alarm":   // AlarmManager.GetAlarms: the alarms not closed, after curSeq
                    int cur = Int(query["curSeq"]);
                    List<JObject> page = Records(Alarms).Where(a => (string)a.SelectToken("State.currentState") != "closed" && Int(a["seq"]) > cur)
                        .OrderBy(a => Int(a["seq"])).Take(query["maxCount"] == null ? int.MaxValue : Int(query["maxCount"])).ToList();
                    return new JObject
                    {
                        ["curSeq"] = page.Count == 0 ? cur : Int(page.Last()["seq"]), ["sessionId"] = Int(query["sessionId"]), ["alarms"] = new JArray(page)
                    };
                case "GET alarm/history":   // AlarmManager.QueryHisAlarm: JsonHisAlarmQuery (meteid 0: every point)
                    return new JArray(Records(Alarms).Where(a => Same(query["devid"], a["DeviceId"]) && (query["meteid"] == "0" || Same(query["meteid"], a["Id"]))
                        && string.CompareOrdinal((string)a["AlarmTime"] ?? "", query["starttime"] ?? "") >= 0
                        && (query["endtime"] == null || string.CompareOrdinal((string)a["AlarmTime"] ?? "", query["endtime"]) <= 0)));
                case "GET alarm/sync":   // AlarmManager.GetAlarmBySerialNo: the pushes from..to
                    return new JArray(alarmLog.Where(a => Int(a["seq"]) >= Int(query["from"]) && Int(a["seq"]) <= Int(query["to"])));
                case "POST alarm":   // an alarm raised (AlarmFlag BEGIN) or cleared (END, same SerialNo)
                    JObject alarm = Find(Alarms, (string)body["SerialNo"]);
                    alarm = alarm == null ? (JObject)body : Merged(alarm, (JObject)body);
                    alarm["AlarmFlag"] = (string)alarm["AlarmFlag"] ?? "BEGIN";
                    string time = (string)alarm["AlarmFlag"] == "END" ? "ClearTime" : "AlarmTime";
                    alarm[time] = (string)alarm[time] ?? now;
                    alarm["State"] = (string)alarm["AlarmFlag"] == "END" ? new JObject { ["currentState"] = "closed" }   // an ended alarm is closed, as the client reads it
                        : alarm["State"] as JObject ?? new JObject { ["currentState"] = "alarm" };
                    Add(Alarms, alarm);
                    return Push(alarm);
                case "PUT alarm/confirm":   // AlarmManager.AlarmHandler: State confirmed or closed
                    JObject known = Find(Alarms, (string)body["SerialNo"]) ?? throw new Refusal(404, "no alarm " + body["SerialNo"]);
                    known = Merged(known, new JObject { ["State"] = body["State"] });
                    known["State"]["handleTimeStr"] = (string)known["State"]["handleTimeStr"] ?? now;
                    Add(Alarms, known);
                    Push(known);
                    return "success";
                case "POST objs/state":   // ObjCfgManager.OnStateChanged: JsStateNotify {obj, state}
                    hub.Push("stateChanged", body);
                    return "success";
                case "PUT usergroup/relatepermission":   // UserGroupManager.SaveRelatePermission: the groups' new lists
                    List<string> groups = body.Select(r => (string)r["userGroupId"]).ToList();
                    Records(RelatePermissions).RemoveAll(r => groups.Contains((string)r["userGroupId"]));
                    Records(RelatePermissions).AddRange(body.Children<JObject>());
                    return "success";
            }
            if (verb == "GET" && parent == "usergroup/permissions")   // UserGroupManager.GetGroupRelatePermissions
            {
                return GroupPermissions(last, query["SystemCode"]);
            }
            if (verb == "GET" && parent == "user/permissions")   // UserInfoManager.GetUerPermissions
            {
                JObject user = Find(Users, last) ?? throw new Refusal(404, "no user " + last);
                return GroupPermissions((string)user["groupId"], query["SystemCode"]);
            }
            if (verb == "GET" && parent == Permissions && Find(parent, last) == null)   // PermissionManager: SystemCode or "all"
            {
                return new JArray(Records(Permissions).Where(p => last == "all" || last.Equals((string)p["systemCode"], StringComparison.OrdinalIgnoreCase)));
            }
            if (verb == "GET" && (path == AlarmsPerHour || parent == AlarmsPerHour))   // PEStatisChartManager: alarms raised per hour in the last 72 hours, under the object (all when none)
            {
                string from = DateTime.Now.AddHours(-72).ToString("yyyy-MM-dd HH:00:00");
                return new JArray(Records(Alarms).Where(a => string.CompareOrdinal((string)a["AlarmTime"] ?? "", from) >= 0 && (path == AlarmsPerHour || Under((string)a["DeviceId"], last)))
                    .GroupBy(a => ((string)a["AlarmTime"]).Substring(0, 13) + ":00:00").OrderBy(g => g.Key, StringComparer.Ordinal)
                    .Select(g => new JObject { ["key"] = g.Key, ["value"] = g.Count() }));
            }
            if (verb == "GET" && parent.StartsWith(MeteValues + "/direct/"))   // ObjCfgManager.RefreshDataFromSvr: one point, or all of the object's (0)
            {
                string objId = parent.Substring(MeteValues.Length + 8);
                List<JObject> values = Records(MeteValues).Where(v => (string)v["objId"] == objId).ToList();
                return last == "0" ? new JObject { ["objId"] = Int(objId), ["meteValues"] = new JArray(values) }
                    : values.FirstOrDefault(v => (string)v["meteId"] == last) ?? throw new Refusal(404, "no point " + path);
            }
            if (path.StartsWith("v1.1/companies"))
            {
                return Companies(verb, path, last, query, body as JObject);
            }
            if (path.StartsWith("scene/") || path.StartsWith("inspection/"))
            {
                return ScenesAndRoutes(verb, path, parent, last, body as JObject);
            }
            JToken answer = Rest(verb, path, parent, last, query, body);
            if (verb != "GET" && path.StartsWith("resource/userparam"))   // UserManager.SetPublicParam: AlarmManager.OnAlarmfilterNotify reloads the filters
            {
                hub.Push("alarmfilter", body);
            }
            return answer;
        }

        private JToken Rest(string verb, string path, string parent, string last, NameValueCollection query, JToken body)
        {
            JObject record = body as JObject;
            switch (verb)
            {
                case "GET":
                    if (settings.ContainsKey(path))
                    {
                        return settings[path];
                    }
                    if (store.ContainsKey(path))
                    {
                        return new JArray(store[path].Where(r => query.AllKeys.All(k => k == null || Same(query[k], r.GetValue(k, StringComparison.OrdinalIgnoreCase)))));
                    }
                    return Find(parent, last) ?? throw new Refusal(404, "no resource " + path);
                case "POST":
                    if (body is JArray)
                    {
                        return new JArray(body.Children<JObject>().Select(r => Add(path, r)));
                    }
                    if (record == null)
                    {
                        throw new Refusal(400, "no record to add");
                    }
                    if (!store.ContainsKey(path) && (store.ContainsKey(parent) || last.Equals(Id(parent, record), StringComparison.OrdinalIgnoreCase)))
                    {
                        SetId(parent, record, last);
                        Add(parent, record);
                        return record;   // ManagerRemote.UpdateResourceInfoToSvr: the record
                    }
                    return Add(path, record);   // the new id (PermissionManager.AddPermission)
                case "PUT":
                    if (body is JArray)
                    {
                        store[path] = body.Children<JObject>().ToList();
                    }
                    else if (record != null && store.ContainsKey(path) && Id(path, record) != null)
                    {
                        Add(path, record);
                    }
                    else if (record != null)
                    {
                        SetId(parent, record, last);
                        Add(parent, record);
                    }
                    else if (body is JValue && body.Type != JTokenType.Null)
                    {
                        settings[path] = (JValue)body;   // a single setting (the scan period of systemcfg/scan/priod)
                    }
                    else
                    {
                        throw new Refusal(400, "no record to put");
                    }
                    return "success";
                case "DELETE":
                    if (Records(parent).RemoveAll(r => last.Equals(Id(parent, r), StringComparison.OrdinalIgnoreCase)) == 0)
                    {
                        throw new Refusal(404, "no resource " + path);
                    }
                    return "success";
            }
            throw new Refusal(405, verb + " not served");
        }

        /// <summary>
        /// EasyBusiness's scenes, scene types and patrol routes (SceneCmd, RouteCmd): a POST answers the
        /// new ids as a list, PUT and DELETE answer "Success"; GET scene/scenecfg/{areaid} and
        /// scene/scenetype/{type} list the records with that member, any other GET lists its path (or the
        /// path above it: inspection/route/basicinfo).
        /// </summary>
        private JToken ScenesAndRoutes(string verb, string path, string parent, string last, JObject record)
        {
            switch (verb)
            {
                case "POST":
                    return new JArray(Add(path, record ?? throw new Refusal(400, "no record to add")));
                case "PUT":
                    SetId(parent, record ?? throw new Refusal(400, "no record to put"), last);
                    Add(parent, record);
                    return "Success";
                case "DELETE":
                    Rest(verb, path, parent, last, null, null);
                    return "Success";
            }
            string member = parent == "scene/scenecfg" ? "areaid" : parent == "scene/scenetype" ? "type" : null;
            if (member != null)
            {
                return new JArray(Records(parent).Where(r => last.Equals((string)r[member])));
            }
            return new JArray(Records(store.ContainsKey(path) ? path : parent));
        }

        /// <summary>
        /// UserInfoManager's companies: GET v1.1/companies answers the page ({maxCount, data}) of those
        /// whose name, contact and phone contain the JsCompanyCondition's, under its CompanyId (that
        /// company and those whose pId it is; all for 0), page PageNo from 1 of PageSize (all for 0);
        /// POST .../insert answers the new id, PUT .../update and DELETE .../delete/{id} "success".
        /// </summary>
        private JToken Companies(string verb, string path, string last, NameValueCollection query, JObject record)
        {
            const string list = "v1.1/companies";
            switch (verb + " " + path)
            {
                case "GET " + list:
                    Func<JToken, string, bool> holds = (value, part) => ((string)value ?? "").IndexOf(part ?? "", StringComparison.OrdinalIgnoreCase) >= 0;
                    int company = Int(query["CompanyId"]), size = Int(query["PageSize"]), page = Math.Max(Int(query["PageNo"]), 1);
                    List<JObject> found = Records(list).Where(c => holds(c["name"], query["CompanyName"]) && holds(c["contactPerson"], query["ContractPersoon"])
                        && holds(c["phone"], query["Phone"]) && (company == 0 || Int(c["id"]) == company || Int(c["pId"]) == company)).ToList();
                    return new JObject { ["maxCount"] = found.Count, ["data"] = new JArray(size == 0 ? found : found.Skip((page - 1) * size).Take(size)) };
                case "POST " + list + "/insert":
                    return Add(list, record ?? throw new Refusal(400, "no record to add"));
                case "PUT " + list + "/update":
                    Add(list, record ?? throw new Refusal(400, "no record to put"));
                    return "success";
            }
            if (verb == "DELETE" && path == list + "/delete/" + last)
            {
                return Rest(verb, path, list, last, null, null);
            }
            throw new Refusal(404, "no resource " + path);
        }

        /// <summary>
        /// Stores the record under its id (replacing one with the same id); a missing id becomes the
        /// largest numeric id + 1. Returns the id.
        /// </summary>
        private JToken Add(string path, JObject record)
        {
            List<JObject> list = Records(path);
            string id = Id(path, record);
            if (string.IsNullOrEmpty(id) || id == "0")
            {
                int next = list.Select(r => Int(Id(path, r))).DefaultIfEmpty(0).Max() + 1;
                bool text = list.Any(r => r.SelectToken(IdKey(path, r))?.Type == JTokenType.String);
                SetId(path, record, text ? (JToken)next.ToString() : next);
                id = next.ToString();
            }
            list.RemoveAll(r => id.Equals(Id(path, r), StringComparison.OrdinalIgnoreCase));
            list.Add(record);
            return record.SelectToken(IdKey(path, record));
        }

        private JToken Push(JObject alarm)
        {
            alarm["seq"] = ++alarmSeq;
            alarmLog.Add((JObject)alarm.DeepClone());
            hub.Push("alarm", alarm);   // AlarmManager.OnAlarmNotify: a JsAlarm
            return alarm;
        }

        private JArray GroupPermissions(string groupId, string systemCode)
        {
            return new JArray(Records(RelatePermissions).Where(r => (string)r["userGroupId"] == groupId
                && (string.IsNullOrEmpty(systemCode) || Same(systemCode, Find(Permissions, (string)r["permissionId"])?["systemCode"]))));
        }

        /// <summary>
        /// The program keeps its users in its local store, checks their passwords at its own login and
        /// tells the server of no user it adds and no password it changes: a call needs a user name
        /// with a password (MD5), which are taken as the program's user.
        /// </summary>
        private bool Authorized(string userColonPassword)
        {
            return userColonPassword.IndexOf(':') > 0;
        }

        /// <summary>
        /// The WebSocket's login request (UserManager.LoginEx's JSUserInfo: userName, paswd as typed,
        /// userId, sent once the program's login passed): the user record without its password (for a
        /// user the program added, its name and id), or null without a user name.
        /// </summary>
        private JToken Login(JToken info)
        {
            string name = (string)info?["userName"];
            lock (store)
            {
                JObject user = Records(Users).FirstOrDefault(u => (string)u["userName"] == name)
                    ?? (string.IsNullOrEmpty(name) ? null : new JObject { ["userId"] = info["userId"], ["userName"] = name });
                JObject answer = (JObject)user?.DeepClone();
                answer?.Remove("password");
                return answer;
            }
        }

        /// <summary>
        /// Whether the object is the ancestor or one of its descendants (objs: obj.objId, obj.parentId).
        /// </summary>
        private bool Under(string objId, string ancestorId)
        {
            for (JObject obj = Find("objs", objId); obj != null; obj = Find("objs", (string)obj.SelectToken("obj.parentId")))
            {
                if ((string)obj.SelectToken("obj.objId") == ancestorId)
                {
                    return true;
                }
            }
            return false;
        }

        private List<JObject> Records(string path)
        {
            List<JObject> list;
            if (!store.TryGetValue(path, out list))
            {
                store[path] = list = new List<JObject>();
            }
            return list;
        }

        private JObject Find(string path, string id)
        {
            List<JObject> list;
            return id == null || !store.TryGetValue(path, out list) ? null
                : list.FirstOrDefault(r => id.Equals(Id(path, r), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The id member of a path's records: from the seed's "ids" (longest matching path prefix), else
        /// ObjInstanceId (IJsResouce) when the record has it, else "id".
        /// </summary>
        private string IdKey(string path, JObject record)
        {
            string prefix = idKeys.Keys.Where(k => path == k || path.StartsWith(k + "/")).OrderByDescending(k => k.Length).FirstOrDefault();
            return prefix != null ? idKeys[prefix] : record.Property("ObjInstanceId") != null ? "ObjInstanceId" : "id";
        }

        private string Id(string path, JObject record)
        {
            JToken id = record.SelectToken(IdKey(path, record));
            return id == null || id.Type == JTokenType.Null ? null : id.ToString();
        }

        private void SetId(string path, JObject record, JToken id)
        {
            string[] names = IdKey(path, record).Split('.');
            JObject at = record;
            foreach (string name in names.Take(names.Length - 1))
            {
                at = (JObject)(at[name] as JObject ?? (at[name] = new JObject()));
            }
            if (at[names.Last()] == null || at[names.Last()].Type == JTokenType.Null || at[names.Last()].ToString() == "0" || at[names.Last()].ToString() == "")
            {
                at[names.Last()] = id;
            }
        }

        private static JObject Merged(JObject old, JObject changes)
        {
            JObject merged = (JObject)old.DeepClone();
            merged.Merge(changes);
            return merged;
        }

        private static bool Same(string wanted, JToken value)
        {
            return wanted == null || value == null || wanted.Equals(value.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        private static int Int(object value)
        {
            int n;
            return value != null && int.TryParse(value.ToString(), out n) ? n : 0;
        }

        private class Refusal : Exception
        {
            public Refusal(int status, string message) : base(message)
            {
                Status = status;
            }

            public int Status { get; private set; }
        }
    }
}
