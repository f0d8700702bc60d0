/*
 * Saves and loads the home-page and area layout lists as per-user parameters through UserManager.
 * Each list is kept as one JSON string in the paramValue of the first user parameter stored under
 * the HomeViewSet or AreaViewSet key. Saving queries that key, reuses the existing parameter or
 * creates one, writes the new JSON and reports success as a bool. Reading queries the same key and
 * deserializes the stored value, giving an empty list when nothing is stored or an error occurs.
 */
using ICSharpCode.SharpDevelop;
using FenroRen.User.jsObj;
using FenroRen.User.Mananager;
using TelsaFen.Common;
using IsFitDomain.Model;
using IsFitPEMain.Model;
using TELSAFEN.JSONRPC;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Controls;

namespace IsFitPEMain.Helper
{
    /// <summary>
    /// 布局配置帮助类
    /// </summary>
    public static class LayoutConfigHelper
    {
        /// <summary>
        /// 界面参数设置key
        /// </summary>
        private static readonly string homeViewSet = "HomeViewSet";

        /// <summary>
        /// 区域分区参数设置key
        /// </summary>
        private static readonly string areaViewSet = "AreaViewSet";
        
        /// <summary>
        /// 保存首页界面配置
        /// </summary>
        /// <param name="lstHomeLayoutConfig"></param>
        public static bool SaveHomeConfigs(List<HomeLayoutConfigModel> lstHomeLayoutConfig)
        {
            // A null list returns false without touching the stored value; an empty list is still
            // serialized and saved over it.
            if (lstHomeLayoutConfig != null)
            {
                JsUserParam jsUserParam = null;
                List<JsUserParam> lstUserParam = new List<JsUserParam>();
                SendError sendError = UserManager.Instance.QueryUserParams(LayoutConfigHelper.homeViewSet, out lstUserParam);
                // A non-null SendError means the query failed. Returning here keeps a failed query
                // from being treated as "no stored parameter", which would create a new one.
                if (sendError != null)
                {
                    return false;
                }

                if (lstUserParam != null && lstUserParam.Count > 0)
                {
                    // Only the first parameter for the key is reused and overwritten.
                    jsUserParam = lstUserParam[0];
                }
                else
                {
                    // On the first save for this key, a new parameter carries the HomeViewSet type
                    // key that ReadHomeConfigs queries, plus a localized display name.
                    jsUserParam = new JsUserParam();
                    jsUserParam.paramType = LayoutConfigHelper.homeViewSet;
                    jsUserParam.paramName = IsFitLanguageService.GetString("LNG_CustomKey1818"/*首页界面配置*/);
                }

                // The stored value is the whole list as one JSON string, replacing the earlier
                // list rather than merging with it.
                jsUserParam.paramValue = lstHomeLayoutConfig.ToJsonString();

                JsUserParam result = UserManager.Instance.SetUserParam(jsUserParam, "-1");
                // A null result from SetUserParam is the only failure signal checked; any returned
                // parameter counts as saved.
                if (result != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 保存区域绑定配置
        /// </summary>
        /// <param name="lstAreaStationLayoutConfig"></param>
        public static bool SaveAreaViewConfigs(List<AreaStationLayoutConfigModel> lstAreaStationLayoutConfig)
        {
            if (lstAreaStationLayoutConfig != null)
            {
                JsUserParam jsUserParam = null;
                List<JsUserParam> lstUserParam = new List<JsUserParam>();
                // Same steps as SaveHomeConfigs, under the AreaViewSet key and with its own
                // localized name.
                SendError sendError = UserManager.Instance.QueryUserParams(LayoutConfigHelper.areaViewSet, out lstUserParam);
                if (sendError != null)
                {
                    return false;
                }

                if (lstUserParam != null && lstUserParam.Count > 0)
                {
                    jsUserParam = lstUserParam[0];
                }
                else
                {
                    jsUserParam = new JsUserParam();
                    jsUserParam.paramType = LayoutConfigHelper.areaViewSet;
                    jsUserParam.paramName = IsFitLanguageService.GetString("LNG_CustomKey1819"/*区域绑定配置*/);
                }

                jsUserParam.paramValue = lstAreaStationLayoutConfig.ToJsonString();

                JsUserParam result = UserManager.Instance.SetUserParam(jsUserParam, "-1");
                if (result != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 读取首页界面配置
        /// </summary>
        public static List<HomeLayoutConfigModel> ReadHomeConfigs()
        {
            List<HomeLayoutConfigModel> lstLayoutConfgiModel = new List<HomeLayoutConfigModel>();

            try
            {
                List<JsUserParam> lstUserParam = new List<JsUserParam>();
                // The query's error result is not checked; a failed or empty query leaves the
                // empty list as the result.
                UserManager.Instance.QueryUserParams(LayoutConfigHelper.homeViewSet, out lstUserParam);
                if (lstUserParam != null && lstUserParam.Count > 0)
                {
                    // Only the first parameter's value is read, and its deserialized list replaces
                    // the empty default.
                    lstLayoutConfgiModel = SerializableObject.DeserializeObject<List<HomeLayoutConfigModel>>(lstUserParam[0].paramValue);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including bad JSON, is logged and the empty default is returned
                // instead of thrown.
                LogHelper.Exception(ex);
            }
            return lstLayoutConfgiModel;
        }

        /// <summary>
        /// 读取区域绑定配置
        /// </summary>
        public static List<AreaStationLayoutConfigModel> ReadAreaViewConfigs()
        {
            List<AreaStationLayoutConfigModel> lstLayoutConfgiModel = new List<AreaStationLayoutConfigModel>();

            try
            {
                List<JsUserParam> lstUserParam = new List<JsUserParam>();
                // Same as ReadHomeConfigs, for the AreaViewSet key.
                UserManager.Instance.QueryUserParams(LayoutConfigHelper.areaViewSet, out lstUserParam);
                if (lstUserParam != null && lstUserParam.Count > 0)
                {
                    lstLayoutConfgiModel = SerializableObject.DeserializeObject<List<AreaStationLayoutConfigModel>>(lstUserParam[0].paramValue);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Exception(ex);
            }
            return lstLayoutConfgiModel;
        }
    }
}
