/*
 * A client for device upgrade packages and device manufacturers on the server. Each method builds
 * a fixed path under "/objs/upgradePakcages" or "/manufacturer", calls the inherited Get, Add,
 * Edit or Delete protocol helper, and returns a new RequestResult holding the reply. Unlike the
 * server task manager, NetErr is copied into Error unchanged, so an error that carries only a code
 * reaches the caller without a looked-up message. One shared instance is handed out by Instance.
 */
using System;
using System.Collections.Generic;
using TELSAFEN.JSONRPC;
using FenroRen.ManagerBase;
using FenroRen.ObjM.JsObj;
namespace FenroRen.ObjM.Manager
{
    /// <summary>
    /// 设备升级包管理类
    /// </summary>
    public class UpgradePackageManager : ManagerRemote
    {
        /// <summary>
        /// Backing field for Instance; it stays null until Instance is first read.
        /// </summary>
        private static UpgradePackageManager instance = null;

        /// <summary>
        /// Built on first read and reused after that; the public constructor can still create
        /// other, unshared instances.
        /// </summary>
        public static UpgradePackageManager Instance
        {
            get
            {
                if (instance == null)
                { instance = new UpgradePackageManager(); }
                return instance;
            }
        }
        #region 构造函数

        public UpgradePackageManager() { }
        #endregion
        /// <summary>
        /// 获取所有设备升级包列表
        /// </summary>
        /// <returns></returns>
        public RequestResult getUpgradePackageList()
        {
            RequestResult rResult = new RequestResult();
            // The full list comes from the "all" segment under the package root and is read as a
            // list of JsUpgradePackage.
            var url = "/objs/upgradePakcages/all";
            rResult.Result=GetProtocol<Object,List<JsUpgradePackage>>(url, null);
            rResult.Error = NetErr;
            return rResult;
        }

        /// <summary>
        /// 按照ID查询设备升级包
        /// </summary>
        /// <param name="packageId"></param>
        /// <returns></returns>
        public RequestResult GetPackageInfoById(string packageId)
        {
            RequestResult rResult = new RequestResult();
            var url = "/objs/upgradePakcages/" + packageId;
            // Even a lookup by a single id is deserialized as a list, so Result holds a
            // List<JsUpgradePackage> rather than one package.
            rResult.Result = GetProtocol<Object, List<JsUpgradePackage>>(url, null);
            rResult.Error = NetErr;
            return rResult;
        }

        /// <summary>
        /// 按照ID删除设备升级包
        /// </summary>
        /// <param name="packageId"></param>
        /// <returns></returns>
        public RequestResult DeletePackageById(string packageId)
        {
            RequestResult rResult = new RequestResult();
            var url = "/objs/upgradePakcages/" + packageId;
            // The reply is read as a string, and null is passed as DeleteProtocol's second
            // argument.
            rResult.Result = DeleteProtocol<string>(url, null);
            rResult.Error = NetErr;
            return rResult;
        }

        /// <summary>
        /// 编辑升级包
        /// </summary>
        /// <returns>请求结果</returns>
        public RequestResult EditPackage(JsUpgradePackage jsUpgradePackage)
        {
            // Edit and add share this root path with no id segment and differ only in the helper
            // they call, so the package id must be inside jsUpgradePackage.
            string url = "/objs/upgradePakcages";
            RequestResult rResult = new RequestResult();
            rResult.Result = EditProtocol<JsUpgradePackage, JsUpgradePackage>(url, jsUpgradePackage);
            rResult.Error = NetErr;
            return rResult;
        }

        /// <summary>
        /// 添加升级包
        /// </summary>
        /// <returns>请求结果</returns>
        public RequestResult AddPackage(JsUpgradePackage jsUpgradePackage)
        {
            string url = "/objs/upgradePakcages";
            RequestResult rResult = new RequestResult();
            // The server's reply is read back as a JsUpgradePackage and stored in Result.
            rResult.Result = AddProtocol<JsUpgradePackage, JsUpgradePackage>(url, jsUpgradePackage);
            rResult.Error = NetErr;
            return rResult;
        }

        #region 设备厂商方法

        /// <summary>
        /// 获取所有设备厂商列表
        /// </summary>
        /// <returns></returns>
        public RequestResult getFactoryList()
        {
            RequestResult rResult = new RequestResult();
            // Manufacturer calls follow the same pattern on the "/manufacturer" root, with the
            // list read as JsFactoryInfo items.
            var url = "/manufacturer/all";
            rResult.Result = GetProtocol<Object, List<JsFactoryInfo>>(url, null);
            rResult.Error = NetErr;
            return rResult;
        }

        /// <summary>
        /// 添加厂商
        /// </summary>
        /// <param name="JsFactoryInfoModel"></param>
        /// <returns></returns>
        public RequestResult AddFactory(JsFactoryInfo JsFactoryInfoModel)
        {
            // Add and edit both target "/manufacturer" without an id; only the choice of
            // AddProtocol or EditProtocol tells them apart.
            string url = "/manufacturer";
            RequestResult rResult = new RequestResult();
            rResult.Result = AddProtocol<JsFactoryInfo, JsFactoryInfo>(url, JsFactoryInfoModel);
            rResult.Error = NetErr;
            return rResult;
        }

        /// <summary>
        /// 编辑厂商
        /// </summary>
        /// <param name="JsFactoryInfoModel"></param>
        /// <returns></returns>
        public RequestResult EditFactory(JsFactoryInfo JsFactoryInfoModel)
        {
            string url = "/manufacturer";
            RequestResult rResult = new RequestResult();
            rResult.Result = EditProtocol<JsFactoryInfo, JsFactoryInfo>(url, JsFactoryInfoModel);
            rResult.Error = NetErr;
            return rResult;
        }

        /// <summary>
        /// 按照ID删除厂商
        /// </summary>
        /// <param name="factoryId"></param>
        /// <returns></returns>
        public RequestResult DeleteFactoryById(string factoryId)
        {
            RequestResult rResult = new RequestResult();
            // The id is appended as a path segment; for example, factoryId "5" gives
            // "/manufacturer/5", and the reply is read as a string.
            var url = "/manufacturer/" + factoryId;
            rResult.Result = DeleteProtocol<string>(url, null);
            rResult.Error = NetErr;
            return rResult;
        }

        #endregion
    }
}
