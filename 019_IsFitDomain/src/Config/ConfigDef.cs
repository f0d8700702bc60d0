/*
 * Provides the area, gateway and server catalog label sets as lazily built static properties. Each
 * getter starts from built-in defaults, then reads the first matching record from
 * xml\catlogconfig.xml under the application base directory. Non-blank values from that record
 * replace the defaults. The result is cached in a static field, so the file is read once per label
 * set after a successful build. The three getters share one XMLProcess field, and each getter
 * replaces it when it reads.
 */
using TelsaFen.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IsFitDomain.Config
{
    public static class ConfigDef
    {
        static ConfigDef()
        {
            // The path is fixed in the static constructor, so it is set before any getter runs;
            // the backslash separator assumes a Windows path.
            CatlogXmlFilePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "xml\\catlogconfig.xml");
        }

        /// <summary>
        /// Each getter overwrites this shared reader; nothing depends on it after a getter returns.
        /// </summary>
        private static XMLProcess xmlProcess;

        private static string catlogXmlFilePath;
        public static string CatlogXmlFilePath
        {
            get
            {
                return catlogXmlFilePath;
            }
            private set
            {
                catlogXmlFilePath = value;
            }
        }


        /// <summary>
        /// The field stays null until a build succeeds, so this null check also retries the build
        /// on the next access after an exception.
        /// </summary>
        private static CatlogAreaConfig catlogAreaConf;
        public static CatlogAreaConfig CatlogAreaConf
        {
            get
            {
                if (catlogAreaConf == null)
                {
                    try
                    {
                        // Built-in labels are used for any level the file leaves out or leaves
                        // blank.
                        CatlogAreaConfig conf = new CatlogAreaConfig
                        {
                            Country = "国家",
                            Province = "省",
                            City = "市",
                            District = "区县",
                            MachineRoom = "机房",
                            Station = "基站"

                        };
                        // If the file is missing, the defaults are cached without being written
                        // anywhere.
                        if (System.IO.File.Exists(CatlogXmlFilePath))
                        {
                            xmlProcess = new XMLProcess(CatlogXmlFilePath);
                            // Only records of this type are read; if the file has several, only
                            // the first is used below.
                            List<CatlogAreaConfig> list = xmlProcess.Read<CatlogAreaConfig>();
                            if (list.Count <= 0)
                            {
                                // The default is added only to the local list, which is never
                                // saved, so the file stays unchanged and the defaults apply.
                                list.Add(conf);
                            }
                            else
                            {
                                // Each value is taken only when it has visible text; for example,
                                // a Province of " " keeps the default "省", while "州" replaces it.
                                if (!string.IsNullOrWhiteSpace(list[0].Country))
                                {
                                    conf.Country = list[0].Country;
                                }
                                if (!string.IsNullOrWhiteSpace(list[0].Province))
                                {
                                    conf.Province = list[0].Province;
                                }
                                if (!string.IsNullOrWhiteSpace(list[0].City))
                                {
                                    conf.City = list[0].City;
                                }
                                if (!string.IsNullOrWhiteSpace(list[0].District))
                                {
                                    conf.District = list[0].District;
                                }
                                if (!string.IsNullOrWhiteSpace(list[0].MachineRoom))
                                {
                                    conf.MachineRoom = list[0].MachineRoom;
                                }
                                if (!string.IsNullOrWhiteSpace(list[0].Station))
                                {
                                    conf.Station = list[0].Station;
                                }
                            }
                        }

                        // The cache is assigned only after every step succeeds, so a failure never
                        // leaves a half-filled object here.
                        catlogAreaConf = conf;
                    }
                    catch (Exception ec)
                    {
                        // After an exception is logged, the getter returns null for this access,
                        // and callers must handle that.
                        LogHelper.Exception(ec);
                    }
                }
                return catlogAreaConf;
            }
        }

        private static CatlogGatewayConfig catlogGatewayConf;
        public static CatlogGatewayConfig CatlogGatewayConf
        {
            get
            {
                if (catlogGatewayConf == null)
                {
                    try
                    {
                        // These defaults match the constants in TemplateCategoryDef.Gateway;
                        // PE_FSU is labelled "RTU".
                        CatlogGatewayConfig conf = new CatlogGatewayConfig
                        {
                            FSU = "FSU",
                            PE_FSU = "RTU",
                            NVR = "NVR",
                            DomeCameras = "IPC",
                            GunCameras = "CCD"
                        };

                        if (System.IO.File.Exists(CatlogXmlFilePath))
                        {
                            xmlProcess = new XMLProcess(CatlogXmlFilePath);
                            List<CatlogGatewayConfig> list = xmlProcess.Read<CatlogGatewayConfig>();
                            // An empty read keeps the defaults; the local Add is not saved.
                            if (list.Count <= 0)
                            {
                                list.Add(conf);
                            }
                            else
                            {
                                // The override rule is the same as for the area labels: only
                                // non-blank values from the first record replace defaults.
                                if (!string.IsNullOrWhiteSpace(list[0].FSU))
                                {
                                    conf.FSU = list[0].FSU;
                                }
                                if (!string.IsNullOrWhiteSpace(list[0].PE_FSU))
                                {
                                    conf.PE_FSU = list[0].PE_FSU;
                                }
                                if (!string.IsNullOrWhiteSpace(list[0].NVR))
                                {
                                    conf.NVR = list[0].NVR;
                                }
                                if (!string.IsNullOrWhiteSpace(list[0].DomeCameras))
                                {
                                    conf.DomeCameras = list[0].DomeCameras;
                                }
                                if (!string.IsNullOrWhiteSpace(list[0].GunCameras))
                                {
                                    conf.GunCameras = list[0].GunCameras;
                                }
                            }
                        }
                        // This cache is set only on success, so a failed read is retried on the
                        // next access.
                        catlogGatewayConf = conf;
                    }
                    catch (Exception ec)
                    {
                        // On failure, null is returned and the error is logged.
                        LogHelper.Exception(ec);
                    }

                }
                return catlogGatewayConf;
            }
        }

        private static CatlogServerConfig catlogServerConf;
        public static CatlogServerConfig CatlogServerConf
        {
            get
            {
                if (catlogServerConf == null)
                {
                    try
                    {
                        // These defaults match the strings in TemplateCategoryDef.Server.
                        CatlogServerConfig conf = new CatlogServerConfig
                        {
                            MediaServer = "媒体服务器",
                            BusinessServer = "业务服务器",
                            ConnectServer = "连接服务器",
                        };

                        if (System.IO.File.Exists(CatlogXmlFilePath))
                        {
                            xmlProcess = new XMLProcess(CatlogXmlFilePath);
                            List<CatlogServerConfig> list = xmlProcess.Read<CatlogServerConfig>();
                            if (list.Count <= 0)
                            {
                                list.Add(conf);
                            }
                            else
                            {
                                // A whitespace-only value in the file keeps the default label.
                                if (!string.IsNullOrWhiteSpace(list[0].MediaServer))
                                {
                                    conf.MediaServer = list[0].MediaServer;
                                }
                                if (!string.IsNullOrWhiteSpace(list[0].BusinessServer))
                                {
                                    conf.BusinessServer = list[0].BusinessServer;
                                }
                                if (!string.IsNullOrWhiteSpace(list[0].ConnectServer))
                                {
                                    conf.ConnectServer = list[0].ConnectServer;
                                }
                            }
                        }
                        catlogServerConf = conf;
                    }
                    catch (Exception ec)
                    {
                        // The exception is logged and null is returned; the next access tries
                        // again.
                        LogHelper.Exception(ec);
                    }
                }
                return catlogServerConf;
            }
        }
    }
}
