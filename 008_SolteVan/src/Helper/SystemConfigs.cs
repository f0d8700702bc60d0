/*
 * Maps the system configuration to XML attributes and exposes it through a lazily loaded static
 * cache. The first read of Config loads the saved records from the config file and keeps the first
 * one, or a new empty instance if there are none. Later reads return the cached object until the
 * setter replaces it. The shortcut properties read Config each time, so they follow any
 * replacement.
 */
using System.Collections.Generic;
using TelsaFen.Common;

namespace SolteVan.Helper
{
    /// <summary>
    /// 系统配置：登录后保存在 config.xml 中的系统名、公司名、图标与版本（只有一条，每次保存覆盖）
    /// </summary>
    [XmlNode("IsFitSystemConfig", "SystemConfig")]
    public class SystemConfigInfo
    {
        [XmlAttribute]
        public string Id
        {
            // A constant with no setter, so every saved instance carries the same identifier.
            get { return "SystemConfig"; }
        }

        [XmlAttribute]
        public string SystemName { get; set; }

        [XmlAttribute]
        public string CompanyName { get; set; }

        [XmlAttribute]
        public string CompanyIcon { get; set; }

        [XmlAttribute]
        public string WinIcon { get; set; }

        [XmlAttribute]
        public string Version { get; set; }
    }

    /// <summary>
    /// 当前系统配置，首次使用时从 config.xml 读取
    /// </summary>
    public static class SystemConfigs
    {
        private static SystemConfigInfo config;

        public static SystemConfigInfo Config
        {
            get
            {
                if (config == null)
                {
                    List<SystemConfigInfo> saved = new XMLProcess(GarnoViaXmlPath.ConfigXmlFilePath).Read<SystemConfigInfo>();
                    // A blank config has null string properties, so the shortcut properties return
                    // null until values are set.
                    config = saved.Count > 0 ? saved[0] : new SystemConfigInfo();
                }
                return config;
            }
            set { config = value; }
        }

        /// <summary>
        /// 版本
        /// </summary>
        public static string VersionConfig
        {
            get { return Config.Version; }
        }

        /// <summary>
        /// 系统名称
        /// </summary>
        public static string SystemNameConfig
        {
            get { return Config.SystemName; }
        }

        /// <summary>
        /// 公司名称
        /// </summary>
        public static string CompanyNameConfig
        {
            get { return Config.CompanyName; }
        }
    }
}
