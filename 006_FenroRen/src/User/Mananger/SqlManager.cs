/*
 * Loads named SQL text definitions from xml\sqlcfg.xml under the application's base directory into
 * an id-to-text dictionary held by the single SqlManager instance. LoadSqlCache parses the file
 * into sqldefine records through XMLProcess and adds each id and detail pair.
 */
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using FenroRen.User;
using FenroRen.User.jsObj;
using FenroRen.User.Mananager;
using TelsaFen.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;

namespace FenroRen.User.Mananger
{
    public class SqlManager
    {
        /// <summary>
        /// Created once at type initialisation; the private constructor prevents other instances.
        /// </summary>
        public static SqlManager Instance = new SqlManager();
        static XMLProcess xmlProcess;

        private static string sqlCfgFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "xml\\sqlcfg.xml");

        private SqlManager()
        {
            SQLdefineCache = new Dictionary<string, string>();
        }

        /// <summary>
        /// 缓存
        /// </summary>
        private Dictionary<String, string> _SQLdefineCache;

        /// <summary>
        /// SQL定义缓存
        /// </summary>
        public Dictionary<string, string> SQLdefineCache
        {
            get { return _SQLdefineCache; }
            set { _SQLdefineCache = value; }
        }

        /// <summary>
        /// 加载缓存
        /// </summary>
        public void LoadSqlCache()
        {
            try
            {
                // The cache is cleared before reading, so any failure below leaves it empty or
                // holding only the entries added before the failure; a duplicate id makes
                // Dictionary.Add throw, and the catch only logs it.
                SQLdefineCache.Clear();
                xmlProcess = new XMLProcess(sqlCfgFilePath);
                List<sqldefine> _CompanyList = xmlProcess.Read<sqldefine>();
                if (_CompanyList.Count > 0)
                {
                    foreach (sqldefine item in _CompanyList)
                    {
                        SQLdefineCache.Add(item.id, item.detail);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Exception(this, ex);
            }
        }
    }

    [XmlNodeAttribute("sqlcollection", "sqldefine")]
    public class sqldefine
    {
        private string _id;
        [XmlAttribute]
        public string id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _detail = string.Empty;
        [XmlAttribute]
        public string detail
        {
            get { return _detail; }
            set { _detail = value; }
        }
    }
}
