/*
 * Keeps the device configuration tree in memory and writes changes to the local database and the
 * server. LoadRelations builds ObjRelation nodes from ObjWorthViews, attaches cached gateway,
 * router and record relation data as properties, links the nodes into root lists and fills Videos.
 * The query methods read that tree, the caches and recordRelations. The save methods write to the
 * database or server, and several of them also update the tree, recordRelations or the caches. One
 * shared instance is reached through Instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using FenroRen.CFG;
using FenroRen.ManagerBase;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using FenroRen.Template.Manager;
using FenroRen.Template.Model;
using FenroRen.User.Mananager;
using FenroRen.User.Mananger;
using GARNOVIA.Common;
using PelreTor.Model;
using PelreTor.Model.JsObjEx;
using TELSAFEN.JSONRPC;
using TelsaFen.Common;

namespace PelreTor.Manager
{
    /// <summary>
    /// 设备配置：把本地库中的设备、网关、路由与服务器上的录像关系组织成配置树，并保存修改
    /// </summary>
    public class ConfigManager : CanNotifyPropertyChanged
    {
        /// <summary>
        /// Values go in as command parameters through Run, not into the statement text.
        /// </summary>
        private const string InsertObjSql = "insert into obj (obj_name, templateId, parent_id, manufacturer_id, business_id, obj_type) values (@name, @templateId, @parentId, @manufacturerId, @businessId, @objType)";
        /// <summary>
        /// On a constraint conflict, such as an existing user and object pair, the row is skipped
        /// instead of the statement failing.
        /// </summary>
        private const string InsertUserDeviceSql = "insert or ignore into user_device (user_id, obj_id) values (@userId, @objId)";
        /// <summary>
        /// On a conflict with an existing row, that row is replaced, so the same statement serves
        /// new and edited gateways.
        /// </summary>
        private const string SaveGatewaySql = "insert or replace into gateway (gateway_id, ip, port, channel_cnt, user_name, pswd, uuid) values (@gatewayId, @ip, @port, @channelCnt, @userName, @pswd, @uuid)";

        private static ConfigManager instance;

        private ObjRelation currentRelation;

        /// <summary>
        /// 服务器上的录像关系
        /// </summary>
        private List<JsRecordRelationEx> recordRelations = new List<JsRecordRelationEx>();

        public ConfigManager()
        {
            TemplatesObj = new List<ObjTemplate>();
            Videos = new ObservableCollection<ObjRelation>();
            ChannelConfigMsg = new ObservableCollection<ChannelConfigMsg>();
        }

        /// <summary>
        /// 设为 null 后，下次读取时重新创建
        /// </summary>
        public static ConfigManager Instance
        {
            // Created lazily; after Instance is set to null, the next read gives a fresh manager
            // with no loaded tree and empty collections.
            get
            {
                if (instance == null)
                {
                    instance = new ConfigManager();
                }
                return instance;
            }
            set
            {
                instance = value;
            }
        }

        /// <summary>
        /// 当前选中的设备关系
        /// </summary>
        public ObjRelation CurrentRelation
        {
            get { return currentRelation; }
            set
            {
                currentRelation = value;
                // Raises the notification so bound views follow the selection.
                Notify("CurrentRelation");
            }
        }

        /// <summary>
        /// 当前视图名称
        /// </summary>
        public string CurrentViewName { get; set; }

        /// <summary>
        /// 是否已要求刷新设备列表
        /// </summary>
        public bool AddReflashDevFlag { get; set; }

        /// <summary>
        /// Empty until LoadRelations replaces it with the template manager's templates.
        /// </summary>
        public List<ObjTemplate> TemplatesObj { get; private set; }

        /// <summary>
        /// 设备树的根节点
        /// </summary>
        public List<ObjRelation> ViewRelations
        {
            get { return ObjStorage.ViewRelations; }
        }

        /// <summary>
        /// 查找视频设备时遍历的树的根节点
        /// </summary>
        public List<ObjRelation> VideoRelations
        {
            get { return ObjStorage.VideoRelations; }
        }

        /// <summary>
        /// 含视频流的设备
        /// </summary>
        public ObservableCollection<ObjRelation> Videos { get; private set; }

        /// <summary>
        /// 通道配置的检查结果
        /// </summary>
        public ObservableCollection<ChannelConfigMsg> ChannelConfigMsg { get; private set; }

        #region 加载

        /// <summary>
        /// 从已加载的设备与本地库的网关、路由构建设备树，并读取服务器上的录像关系
        /// </summary>
        public void LoadRelations()
        {
            TemplatesObj = TemplatesManager.Instance.Md5Templates.Values.ToList();
            // Cleared first, so nodes and cached data from an earlier load do not remain.
            ObjStorage.Clear();

            string sql;
            // The SQL text comes from a named cache. When a name is missing, that step is skipped
            // and its cache stays empty after Clear. The user id is formatted into the text after
            // Quote doubles its single quotes.
            SqlManager.Instance.SQLdefineCache.TryGetValue("getUserCamera", out sql);
            if (!string.IsNullOrEmpty(sql))
            {
                ObjStorage.SetJsGatewayCache(SqliteOper.Instance.GetLstFromDB<JsGatewayInfoEx>(string.Format(sql, Quote(UserManager.Instance.UserId))));
            }
            SqlManager.Instance.SQLdefineCache.TryGetValue("GetRouterById", out sql);
            if (!string.IsNullOrEmpty(sql))
            {
                ObjStorage.SetJsRouterCache(SqliteOper.Instance.GetLstFromDB<JsRouterEx>(string.Format(sql, "-1")));
            }

            List<ObjRelation> relations = new List<ObjRelation>();
            // ToList takes a snapshot of the view objects before nodes are built from them.
            foreach (ObjMonitoredVM vm in ObjCfgManager.Instance.ObjWorthViews.ToList())
            {
                ObjRelation relation = new ObjRelation();
                relation.Monitored = vm.Model;
                relation.Id = vm.Id;
                relation.ParentId = vm.Model.ParentId;
                JsGatewayInfoEx gateway = ObjStorage.GetJsGateway(vm.Id);
                if (gateway != null)
                {
                    relation.Property.Add(gateway);
                }
                JsRouterEx router = ObjStorage.GetJsRouter(vm.Id);
                if (router != null)
                {
                    relation.Property.Add(router);
                }
                // Every node is cached in this first pass, so the second pass can look up any
                // parent by Id regardless of order.
                ObjStorage.SetObjRelationCache(relation, RelationType.View);
                relations.Add(relation);
            }

            List<ObjRelation> roots = new List<ObjRelation>();
            foreach (ObjRelation relation in relations)
            {
                // A node whose ParentId equals its own Id, or whose parent is not in the cache,
                // becomes a root. Example: with node 1 (parent 1) and node 5 (parent 1), node 1 is
                // a root and node 5 is added under it.
                ObjRelation parent = relation.ParentId == relation.Id ? null : ObjStorage.GetobjRelation(relation.ParentId, RelationType.View);
                if (parent != null)
                {
                    parent.AddToChildren(relation);
                    relation.Parent = parent;
                }
                else
                {
                    roots.Add(relation);
                }
            }
            ObjStorage.ViewRelations = roots;
            // Video lookup walks the same roots as the view tree.
            ObjStorage.VideoRelations = roots;

            Videos.Clear();
            // Videos is flat: it holds every node with stream metes, whatever its depth in the
            // tree.
            foreach (ObjRelation relation in relations.Where(item => item.Monitored.HasStreamMete()))
            {
                Videos.Add(relation);
            }

            // Runs after the nodes exist, because record relations are attached to nodes in this
            // list.
            LoadRecordRelations(relations);
        }

        /// <summary>
        /// 从本地库重新读取设备后重建设备树
        /// </summary>
        public void RefreshRelation()
        {
            // Reloads the objects from the local database first; LoadRelations only reads what
            // ObjCfgManager already holds.
            ObjCfgManager.Instance.GetWorthObjs();
            LoadRelations();
        }

        /// <summary>
        /// 录像关系挂在录像器（或存在摄像机本身时挂在摄像机）的属性中
        /// </summary>
        private void LoadRecordRelations(List<ObjRelation> relations)
        {
            List<JsRecordRelationEx> loaded = ObjCfgManager.Instance.GetResourceInfo<JsRecordRelationEx>(ParamManager.VIDEORECORD_RESOURCE);
            // A null result becomes an empty list, so later queries never see null.
            recordRelations = loaded ?? new List<JsRecordRelationEx>();
            // Only records with an id go into the storage cache; every loaded record stays in
            // recordRelations.
            ObjStorage.SetJsRecordRelationCache(recordRelations.Where(item => item.id != null).ToList());
            foreach (JsRecordRelationEx record in recordRelations)
            {
                // The recorderId is compared as text with the node Id; a record whose recorder is
                // not loaded stays in recordRelations but is attached to no node.
                ObjRelation recorder = relations.Find(item => item.Id == record.recorderId.ToString());
                if (recorder != null)
                {
                    recorder.Property.Add(record);
                }
            }
        }

        #endregion

        #region 查询

        public ObjTemplate GetTemplateById(string templateId)
        {
            return TemplatesManager.Instance.FindById(templateId);
        }

        /// <summary>
        /// 在树中按 Id 查找（深度优先）
        /// </summary>
        public ObjRelation FindObjRelation(string id, IList<ObjRelation> relations)
        {
            // A null list ends this branch without a match.
            if (relations == null)
            {
                return null;
            }
            foreach (ObjRelation relation in relations)
            {
                if (relation.Id == id)
                {
                    return relation;
                }
                // Searches each node's children before its next sibling, so the first match in
                // depth-first order is returned; an unknown Id walks the whole tree and gives
                // null.
                ObjRelation found = FindObjRelation(id, relation.Children.Values.ToList());
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public string GetGatewayName(string gatewayId)
        {
            ObjMonitoredVM gateway = ObjCfgManager.Instance.FindWorthObj(gatewayId);
            // An unknown Id gives an empty name, not null.
            return gateway == null ? string.Empty : gateway.Name;
        }

        /// <summary>
        /// 录像器的输入通道数，即其网关信息中的通道数
        /// </summary>
        public int GetNVRInputProxyNums(string objId)
        {
            JsGatewayInfoEx gateway = ObjStorage.GetJsGateway(objId);
            // Gives 0 when the object has no gateway entry.
            return gateway == null ? 0 : gateway.Channelcnt;
        }

        /// <summary>
        /// 存在摄像机本身的录像关系
        /// </summary>
        public List<JsRecordRelationEx> GetCameraRecordRelation()
        {
            // A record counts as on the camera itself when its recorderId equals the objId inside
            // its own id; records without an id are skipped.
            return recordRelations.Where(item => item.id != null && item.recorderId == item.id.objId).ToList();
        }

        /// <summary>
        /// 不属于该录像器的录像关系
        /// </summary>
        public List<JsRecordRelationEx> GetOtherRecordRelation(ObjRelation objRelation)
        {
            // Compares recorderId as text with the node Id, so recorderId 12 and Id "12" match and
            // that record is left out.
            return recordRelations.Where(item => item.recorderId.ToString() != objRelation.Id).ToList();
        }

        /// <summary>
        /// 按 IP 查找已添加的设备：找到时 exist 为 1，objId 与 name 为该设备的
        /// </summary>
        public List<GateWayExUUID> GetMonitoredGatewayByIpBat(List<GateWayExUUID> gateways)
        {
            // Each entry is matched by exact IP string against the cached gateways; the found
            // check keeps the first match, because the callback cannot stop the loop.
            foreach (GateWayExUUID item in gateways)
            {
                JsGatewayInfoEx found = null;
                ObjStorage.ForeachJsGateway(gateway =>
                {
                    if (found == null && gateway.ip == item.ip)
                    {
                        found = gateway;
                    }
                });
                if (found != null)
                {
                    // Entries without a match keep whatever exist, objId and name they came with;
                    // the same list is returned, updated in place.
                    item.exist = 1;
                    // Convert.ToInt32 throws when the gateway id is not a whole number.
                    item.objId = Convert.ToInt32(found.gatewayId);
                    item.name = GetGatewayName(found.gatewayId);
                }
            }
            return gateways;
        }

        /// <summary>
        /// 本机已启用网卡的 IPv4 地址
        /// </summary>
        public List<IPAddress> GetLocalAddressFunc()
        {
            // Keeps only interfaces that are up, and drops IPv6 and loopback addresses.
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(item => item.OperationalStatus == OperationalStatus.Up)
                .SelectMany(item => item.GetIPProperties().UnicastAddresses)
                .Select(item => item.Address)
                .Where(item => item.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(item))
                .ToList();
        }

        public List<MeteRef> GetMonitoredMetes(ObjRelation objRelation)
        {
            // A null Metes list counts as empty, and metes with no template are skipped.
            List<MeteInstance> metes = objRelation.Monitored.Metes ?? new List<MeteInstance>();
            return metes.Select(item => item.MeteTemplate).Where(item => item != null).ToList();
        }

        public List<MeteRef> GetTemplateMetes(ObjTemplate template)
        {
            // Flattens the metes of every property whose list is not null.
            return template.Properties.Where(item => item.Metes != null).SelectMany(item => item.Metes).ToList();
        }

        /// <summary>
        /// 检查各视频流的录像配置：未配置录像的为警告，同一录像器通道号重复的为错误
        /// </summary>
        public void RefreshChannelConfigMsg()
        {
            // The results are rebuilt from scratch on each call.
            ChannelConfigMsg.Clear();
            foreach (ObjRelation video in Videos)
            {
                // Only stream metes are checked; each stream is identified by the device Id and
                // the mete template's AliasId, which is matched against a record's profile.
                foreach (MeteInstance mete in video.Monitored.Metes.Where(item => item.MeteTemplate.TransType == TRANSTYPE.STREAM))
                {
                    string profile = mete.MeteTemplate.AliasId;
                    string name = video.Monitored.Name + "-" + mete.Name;
                    // Finds the record whose objId, compared as text, is this device's Id and
                    // whose profile is this alias; the first match is used.
                    JsRecordRelationEx record = recordRelations.Find(item => item.id != null && item.id.objId.ToString() == video.Id && item.id.profile == profile);
                    if (record == null)
                    {
                        // No record for the stream gives a warning; for example, device 7 with
                        // alias main gets MsgId "7-main".
                        ChannelConfigMsg.Add(new ChannelConfigMsg { MsgId = video.Id + "-" + profile, Type = ErrorType.Warning, Msg = name });
                    }
                    else if (record.recordChannel > 0 && recordRelations.Any(item => item != record && item.recorderId == record.recorderId && item.recordChannel == record.recordChannel))
                    {
                        // An error is raised when another record has the same recorder and the
                        // same positive channel. For example, two streams both on channel 3 of
                        // recorder 20 each get an error when both are in Videos. A channel of 0 or
                        // less is never checked for clashes.
                        ChannelConfigMsg.Add(new ChannelConfigMsg
                        {
                            MsgId = video.Id + "-" + profile,
                            Type = ErrorType.Error,
                            Msg = string.Format("{0} ({1}:{2})", name, GetGatewayName(record.recorderId.ToString()), record.recordChannel)
                        });
                    }
                }
            }
        }

        #endregion

        #region 保存

        /// <summary>
        /// 把新设备（及其网关、路由信息）写入本地库，并让当前用户可见；index 为其路由的 SDK 通道
        /// </summary>
        public SendError AddMonitored(ObjRelation objRelation, int index, out string objId)
        {
            // objId stays "-1" when the insert fails.
            objId = "-1";
            TemplateOption option = objRelation.BasicProperty;
            ObjMonitored monitored = objRelation.Monitored;
            // Run returns the last inserted row id; Convert.ToInt64 throws when ParentId is not
            // numeric.
            long newId = Run(InsertObjSql,
                "@name", option.MonitoredName,
                "@templateId", option.TemplateId,
                "@parentId", Convert.ToInt64(objRelation.ParentId),
                "@manufacturerId", option.ManufacturerId,
                "@businessId", option.BusinessId,
                "@objType", monitored.obj_type);
            // A result of 0 or less counts as a failed insert, and nothing else is written.
            if (newId <= 0)
            {
                return Error(IsFitLanguageService.GetString("LNG_AddFialed"));
            }
            objId = newId.ToString();
            objRelation.Id = objId;
            monitored.Id = objId;
            // The result is not checked, so a failed user link does not stop the save.
            Run(InsertUserDeviceSql, "@userId", UserManager.Instance.UserId, "@objId", newId);

            // The router gets the new object id. If it has no SDK channel yet, it gets the index
            // as text (index 2 gives "2"); an existing channel is kept.
            JsRouter router = objRelation.ConnectorProperty;
            if (router != null)
            {
                router.objId = objId;
                if (string.IsNullOrEmpty(router.mapSDK_channel))
                {
                    router.mapSDK_channel = index.ToString();
                }
            }
            // The gateway and router are written only after the object exists, because both use
            // its new id.
            return SaveProperties(objRelation);
        }

        /// <summary>
        /// 保存设备的基本信息、网关与路由
        /// </summary>
        public SendError SaveRelation(ObjRelation objRelation)
        {
            TemplateOption option = objRelation.BasicProperty;
            ObjMonitored monitored = objRelation.Monitored;
            // The update record is built from the option's editable fields and the node's Id and
            // ParentId.
            JsObjCreateInfo info = new JsObjCreateInfo
            {
                obj = new JsObjInfo
                {
                    objId = objRelation.Id,
                    name = option.MonitoredName,
                    obj_type = monitored.obj_type,
                    manufacturerId = option.ManufacturerId,
                    businessId = option.BusinessId,
                    parentId = objRelation.ParentId,
                    templateId = option.TemplateId
                }
            };
            // When the update fails, the gateway and router are not saved.
            if (!ObjCfgManager.Instance.UpdateDBJsObj(info))
            {
                return Error(IsFitLanguageService.GetString("LNG_SaveDeviceFailed"));
            }
            return SaveProperties(objRelation);
        }

        /// <summary>
        /// 删除设备及其下级设备
        /// </summary>
        public SendError DeleteRelation(ObjRelation objRelation)
        {
            // Children are deleted first, from a copied list because each deletion removes a child
            // from this node. The first failing child stops the walk, and deletions already done
            // stay done.
            foreach (ObjRelation child in objRelation.Children.Values.ToList())
            {
                SendError childError = DeleteRelation(child);
                if (childError != null)
                {
                    return childError;
                }
            }
            ObjMonitoredVM vm = ObjCfgManager.Instance.FindWorthObj(objRelation.Id);
            // A node not found among the loaded objects is only removed from the tree.
            if (vm != null && !ObjCfgManager.Instance.DelObj(vm))
            {
                return Error(IsFitLanguageService.GetString("LNG_DeleteDeviceFailed"));
            }
            // A node without a parent is a root and is removed from ViewRelations instead.
            ObjRelation parent = objRelation.Parent as ObjRelation;
            if (parent != null)
            {
                parent.RemoveChildren(objRelation);
            }
            else
            {
                ViewRelations.Remove(objRelation);
            }
            Videos.Remove(objRelation);
            // Clears the selection if it was the deleted node, which raises the change
            // notification.
            if (CurrentRelation == objRelation)
            {
                CurrentRelation = null;
            }
            return null;
        }

        /// <summary>
        /// 保存路由参数
        /// </summary>
        public SendError SaveRouter(JsRouterEx router)
        {
            string sql;
            // The SQL text comes from the named cache; missing text counts as a failure.
            SqlManager.Instance.SQLdefineCache.TryGetValue("SaveRouterS1", out sql);
            if (string.IsNullOrEmpty(sql))
            {
                return Error(IsFitLanguageService.GetString("LNG_SaveRouterParamFailed"));
            }
            string sdkChannel = string.IsNullOrEmpty(router.mapSDK_channel) ? "-110" : router.mapSDK_channel;
            // Each value is quoted by doubling its single quotes before it is formatted into the
            // text; a negative result counts as a failure.
            if (SqliteOper.Instance.Fun().RunCmd(string.Format(sql, Quote(router.objId), Quote(router.gatewayId), Quote(router.param), Quote(sdkChannel))) < 0)
            {
                return Error(IsFitLanguageService.GetString("LNG_SaveRouterParamFailed"));
            }
            // The cached router for this object is replaced in both caches, so later lookups see
            // the saved values.
            ObjStorage.RemoveJsRouterCache(router.objId);
            ObjStorage.SetJsRouterCache(router);
            ObjCfgManager.Instance.ReplaceRouterCache(router);
            return null;
        }

        /// <summary>
        /// 把录像器属性中的录像关系保存到服务器：State 为 1 的保存，为 0 的删除；每条之后回调一次
        /// </summary>
        public SendError SaveStorageRelation(ObjRelation objRelation, Action<int> progress)
        {
            // Iterates a copy because records with State 0 are removed from Property during the
            // loop.
            foreach (JsRecordRelationEx record in objRelation.Property.OfType<JsRecordRelationEx>().ToList())
            {
                bool saved = record.State == 0
                    ? ObjCfgManager.Instance.DeleteResourceInfo(record)
                    : ObjCfgManager.Instance.SaveResourceInfo(record);
                if (!saved)
                {
                    // Returns the manager's network error when it has one, otherwise a generic
                    // message. Records handled before this one stay saved, and the rest are not
                    // tried.
                    return ObjCfgManager.Instance.NetErr ?? Error(IsFitLanguageService.GetString("LNG_SaveVideoStorageRelationFailed"));
                }
                if (record.State == 0)
                {
                    objRelation.Property.Remove(record);
                    // Matching by ObjInstanceId drops every in-memory record for the same
                    // instance.
                    recordRelations.RemoveAll(item => item.ObjInstanceId == record.ObjInstanceId);
                }
                else
                {
                    // Removes any older copy, then adds the saved record, so recordRelations ends
                    // with exactly one entry for this ObjInstanceId.
                    recordRelations.RemoveAll(item => item.ObjInstanceId == record.ObjInstanceId);
                    recordRelations.Add(record);
                }
                if (progress != null)
                {
                    // Called with 1 for each record handled, so the reported total equals the
                    // number of records processed.
                    progress(1);
                }
            }
            return null;
        }

        /// <summary>
        /// 写入网关与路由信息
        /// </summary>
        private SendError SaveProperties(ObjRelation objRelation)
        {
            JsGatewayInfo gateway = objRelation.GatewayProperty;
            if (gateway != null)
            {
                // The gateway takes the node's Id as its key before it is written.
                gateway.gatewayId = objRelation.Id;
                // Convert.ToInt64 throws when the node Id is not numeric.
                long saved = Run(SaveGatewaySql,
                    "@gatewayId", Convert.ToInt64(objRelation.Id),
                    "@ip", gateway.ip,
                    "@port", gateway.port,
                    "@channelCnt", gateway.Channelcnt,
                    "@userName", gateway.userName,
                    "@pswd", gateway.pswd,
                    "@uuid", gateway.uuid);
                // Only a negative result counts as a failure here, unlike the insert check in
                // AddMonitored.
                if (saved < 0)
                {
                    return Error(IsFitLanguageService.GetString("LNG_SaveDeviceFailed"));
                }
            }
            JsRouterEx router = objRelation.ConnectorProperty as JsRouterEx;
            if (router != null)
            {
                // A connector that is not a JsRouterEx is not saved.
                return SaveRouter(router);
            }
            return null;
        }

        #endregion

        /// <summary>
        /// 以参数执行本地库语句，返回最后插入的行号，失败为 -1
        /// </summary>
        private static long Run(string sql, params object[] namesAndValues)
        {
            DbCommand cmd = SQLiteDBWriter.CreateDbCmd();
            cmd.CommandText = sql;
            // Arguments come in name and value pairs at even and odd indexes; for example, ("@a",
            // 1, "@b", null) adds @a = 1 and @b = DBNull.
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                DbParameter parameter = cmd.CreateParameter();
                parameter.ParameterName = (string)namesAndValues[i];
                // A null value is sent as DBNull, which the provider writes as SQL NULL.
                parameter.Value = namesAndValues[i + 1] ?? DBNull.Value;
                cmd.Parameters.Add(parameter);
            }
            return SqliteOper.Instance.Fun().RunCmd(cmd);
        }

        /// <summary>
        /// 放进给定语句引号中的值，单引号加倍
        /// </summary>
        private static string Quote(string value)
        {
            // For example, it's becomes it''s; null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        private static SendError Error(string message)
        {
            SendError error = new SendError();
            error.SetErrorInfo(message);
            return error;
        }
    }
}
