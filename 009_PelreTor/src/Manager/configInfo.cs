/*
 * Keeps one shared, lazily created instance that holds the template list read from
 * ConfigManager.Instance.TemplatesObj when that instance is built. SetFromTemplatesObj filters
 * that list by template kind and an optional catalog limit, and stores the result for
 * GetFromTemplatesObj to read. NeedBusinessId and checkCameraCatalog read pipe-separated lists
 * from PropertyService. Each checks whether a trimmed id or catalog equals any entry in its list.
 * SetFromTemplatesObj must be called before GetFromTemplatesObj returns anything other than null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Newtonsoft.Json;
using System.Windows.Controls;
using FenroRen.Template.Model;
using ICSharpCode.Core;

namespace PelreTor.Manager
{
    class configInfo
    {
        /// <summary>
        /// Runs only when the instance is constructed, so later changes to which list
        /// ConfigManager.Instance.TemplatesObj returns are not seen until Instance is reset.
        /// </summary>
        private List<ObjTemplate> templates = ConfigManager.Instance.TemplatesObj;
        private static configInfo instance = null;
        /// <summary>
        /// Stays null until SetFromTemplatesObj runs.
        /// </summary>
        private List<ObjTemplate> getFromTemplatesObj = null;

        /// <summary>
        /// 规则管理类
        /// </summary>
        public static configInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new configInfo();
                }

                return instance;
            }
            // The assigned value is ignored: any assignment clears the cached instance, so the
            // next get builds a new one and reads the templates again.
            set
            {
                instance = null;
            }
        }
        /// <summary>
        /// 获取从设备获取模板类型的设备区域
        /// </summary>
        public List<ObjTemplate> GetFromTemplatesObj
        {
            get
            {
                return getFromTemplatesObj;
            }
        }
        /// <summary>
        /// 设置从设备获取的模板类型，如电视墙设备类型
        /// </summary>
        /// <param name="inKind">模板类型</param>
        public void SetFromTemplatesObj(int inKind, string TypeLimit)
        {
            // Each call starts a new list, so results from an earlier call are dropped rather than
            // merged.
            getFromTemplatesObj = new List<ObjTemplate>();
            List<string> listTypeFatherId = new List<string>();
            string[] arrayTypeFatherId;

            foreach (ObjTemplate it in templates)
            {
                if ((int)it.Type == inKind)
                {
                    // "-1" means no catalog filter: every template of the requested kind is kept,
                    // including ones with a null Catalog.
                    if (TypeLimit =="-1")
                    {
                        getFromTemplatesObj.Add(it);
                    }
                    else
                    {
                        // When a limit is given, templates without a Catalog can never match and
                        // are skipped.
                        if (it.Catalog != null)
                        {
                            // For example, TypeLimit "A | B" splits into "A " and " B"; after
                            // trimming, a template whose Catalog is "B" is added. The match is
                            // case-sensitive. The loop does not stop at the first hit, so "A|A"
                            // adds the same template twice.
                            if (TypeLimit.Contains("|"))
                            {
                                arrayTypeFatherId = TypeLimit.Split('|');
                                foreach (string typeFatherId in arrayTypeFatherId)
                                {
                                    if (it.Catalog.Trim() == typeFatherId.Trim())
                                    {
                                        getFromTemplatesObj.Add(it);
                                    }
                                }
                            }
                            else
                            {
                                if (it.Catalog.Trim() == TypeLimit.Trim())
                                {
                                    getFromTemplatesObj.Add(it);
                                }
                            }
                        }
                        
                    }
                }
            }
        }
        /// <summary>
        /// Returns true when the trimmed Id equals any trimmed entry of the LNG_NeedBusinessId
        /// property, split on '|'. For example, with "10|20", an Id of " 20" matches. The
        /// comparison is case-sensitive, and flag is not read.
        /// </summary>
        public bool NeedBusinessId(string Id, int flag = 1)
        {
            bool retVel = false;

            string str = PropertyService.Get("LNG_NeedBusinessId");
            if (str.Contains("|"))
            {
                String[] t = str.Split('|');
                foreach (String s in t)
                {
                    if (Id.Trim() == s.Trim())
                    {
                        retVel = true;
                        return retVel;
                    }
                }
            }
            else
            {
                if (Id.Trim() == str.Trim())
                {
                    retVel = true;
                    return retVel;
                }
            }

            return retVel;

        }
        /// <summary>
        /// 判断CATELOG是否符合能力类型要求
        /// </summary>
        /// <param name="catelog">CATELOG</param>
        /// <param name="flag">22/223/2245-NVR; 23/223-Decoder; 21-Camera; 24/2245-FSU; 25/2245-Alarm; 26-Channel</param>
        /// <returns></returns>
        public bool checkCameraCatalog(String catelog, int flag)
        {
            bool retVel = false;
            // A null catalog is reported as not matching for every flag.
            if (catelog == null)
                return retVel;

            #region NVR
            // Combined flags reach several blocks: 223 checks the NVR list and then the Decoder
            // list; 2245 checks the NVR, FSU and Alarm lists. For example, with flag 2245 and a
            // catelog that is only in the FSU list, the NVR block finds no match, Decoder and
            // Camera are skipped, and the FSU block returns true.
            if (flag == 22 || flag == 223 || flag == 2245)
            {
                string str = PropertyService.Get("LNG_TypeLimitNVR").ToUpper();
                if (str.Contains("|"))
                {
                    String[] t = str.Split('|');
                    foreach (String s in t)
                    {
                        if (catelog.Trim() == s.Trim())
                        {
                            retVel = true;
                            return retVel;
                        }
                    }
                }
                else
                {
                    if (catelog.Trim() == str.Trim())
                    {
                        retVel = true;
                        return retVel;
                    }
                }
            }
            #endregion
            #region Decoder
            // Reached for 23 and also for 223 when the NVR list had no match.
            if (flag == 23 || flag == 223)//解码器上下级
            {
                string str = PropertyService.Get("LNG_TypeLimitDecoder").ToUpper();
                if (str.Contains("|"))
                {
                    String[] t = str.Split('|');
                    foreach (String s in t)
                    {
                        if (catelog.Trim() == s.Trim())
                        {
                            retVel = true;
                            return retVel;
                        }
                    }
                }
                else
                {
                    if (catelog.Trim() == str.Trim())
                    {
                        retVel = true;
                        return retVel;
                    }
                }
            }
            #endregion
            #region Camera
            // Only flag 21 uses the camera list; no combined flag includes it.
            if (flag == 21)//摄像机上下级
            {
                string str = PropertyService.Get("LNG_TypeLimitCamera").ToUpper();
                if (str.Contains("|"))
                {
                    String[] t = str.Split('|');
                    foreach (String s in t)
                    {
                        if (catelog.Trim() == s.Trim())
                        {
                            retVel = true;
                            return retVel;
                        }
                    }
                }
                else
                {
                    if (catelog.Trim() == str.Trim())
                    {
                        retVel = true;
                        return retVel;
                    }
                }
            }
            #endregion
            #region FSU
            // Reached for 24, or for 2245 after the NVR list failed.
            if (flag == 24 || flag == 2245)
            {
                string str = PropertyService.Get("LNG_TypeLimitFSU").ToUpper();
                if (str.Contains("|"))
                {
                    String[] t = str.Split('|');
                    foreach (String s in t)
                    {
                        if (catelog.Trim() == s.Trim())
                        {
                            retVel = true;
                            return retVel;
                        }
                    }
                }
                else
                {
                    if (catelog.Trim() == str.Trim())
                    {
                        retVel = true;
                        return retVel;
                    }
                }
            }
            #endregion

            #region alarm
            // Last chance for 2245 after both the NVR and FSU lists failed.
            if (flag == 25 || flag == 2245)
            {
                string str = PropertyService.Get("LNG_TypeLimitAlarm").ToUpper();
                if (str.Contains("|"))
                {
                    String[] t = str.Split('|');
                    foreach (String s in t)
                    {
                        if (catelog.Trim() == s.Trim())
                        {
                            retVel = true;
                            return retVel;
                        }
                    }
                }
                else
                {
                    if (catelog.Trim() == str.Trim())
                    {
                        retVel = true;
                        return retVel;
                    }
                }
            }
            #endregion
            #region 通道
            // Only flag 26 uses the channel list.
            if (flag == 26)
            {
                string str = PropertyService.Get("LNG_TypeLimitCHANNEL").ToUpper();
                if (str.Contains("|"))
                {
                    String[] t = str.Split('|');
                    foreach (String s in t)
                    {
                        if (catelog.Trim() == s.Trim())
                        {
                            retVel = true;
                            return retVel;
                        }
                    }
                }
                else
                {
                    if (catelog.Trim() == str.Trim())
                    {
                        retVel = true;
                        return retVel;
                    }
                }
            }
            #endregion
            // Reached when no selected list matched, or when flag is not one of 21–26, 223 or
            // 2245.
            return retVel;
        }

    }
}
