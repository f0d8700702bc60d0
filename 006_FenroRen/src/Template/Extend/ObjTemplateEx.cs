/*
 * Extension predicates classify an ObjTemplate by its Catalog string or its Type, and each returns
 * false for a null template; GetByName looks a template up by name in the TemplatesManager cache.
 * The Catalog checks come in two kinds. IsStation, IsProvince, IsCity, IsDistrict and IsCountry
 * compare the whole Catalog against ConfigDef constants. IsFSU, IsPower, IsUPSPower, IsAirCond,
 * IsNVR and IsAMMeter only look for a substring, so a Catalog that merely contains the keyword
 * also matches.
 */
using FenroRen.Template.Manager;
using FenroRen.Template.Model;
using IsFitDomain.Config;

namespace FenroRen.Template.Extend
{
    public static class ObjTemplateEx
    {
        public static bool IsStation(this ObjTemplate objTemplate)
        {
            if (objTemplate != null)
            {
                // The whitespace check comes first so a null Catalog never reaches the comparison;
                // a blank Catalog yields false.
                if (!string.IsNullOrWhiteSpace(objTemplate.Catalog))
                {
                    // Exact match: a Catalog equal to either the Station or MachineRoom constant
                    // counts as a station, while anything longer or differently cased does not.
                    if (objTemplate.Catalog == ConfigDef.CatlogAreaConf.Station ||
                        objTemplate.Catalog == ConfigDef.CatlogAreaConf.MachineRoom)
                    {
                        return true;
                    }
                }

            }
            return false;
        }

        public static bool IsArea(this Template.Model.ObjTemplate objTemplate)
        {
            if (objTemplate != null)
            {
                // Unlike the other predicates this one reads Type rather than Catalog, so a
                // template whose Type is AREA or ORGANIZATION qualifies whatever its Catalog
                // holds.
                if (objTemplate.Type == TEMPLATETYPE.AREA ||
                    objTemplate.Type == TEMPLATETYPE.ORGANIZATION)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 判断是不是fsu或者pefsu
        /// </summary>
        /// <param name="objTemplate"></param>
        /// <returns></returns>
        public static bool IsFSU(this ObjTemplate objTemplate)
        {
            if (objTemplate != null)
            {
                if (!string.IsNullOrWhiteSpace(objTemplate.Catalog))
                {
                    // Contains makes this a substring test, so a Catalog that embeds the FSU or
                    // PE_FSU constant anywhere returns true, not only one equal to it.
                    if (objTemplate.Catalog.Contains(ConfigDef.CatlogGatewayConf.FSU) ||
                        objTemplate.Catalog.Contains(ConfigDef.CatlogGatewayConf.PE_FSU))
                    {
                        return true;
                    }
                }

            }
            return false;
        }

        public static bool IsPower(this ObjTemplate objTemplate)
        {
            if (objTemplate != null)
            {
                if (!string.IsNullOrWhiteSpace(objTemplate.Catalog))
                {

                    // Substring test on a fixed literal; string.Contains is ordinal and
                    // case-sensitive, so the text must appear exactly as written.
                    if (objTemplate.Catalog.Contains("开关电源"))
                    {
                        return true;
                    }
                }

            }
            return false;
        }

        public static bool IsProvince(this ObjTemplate objTemplate)
        {
            if (objTemplate != null)
            {
                if (!string.IsNullOrWhiteSpace(objTemplate.Catalog))
                {

                    if (objTemplate.Catalog == ConfigDef.CatlogAreaConf.Province)
                    {
                        return true;
                    }
                }

            }
            return false;
        }

        public static bool IsCity(this ObjTemplate objTemplate)
        {
            if (objTemplate != null)
            {
                if (!string.IsNullOrWhiteSpace(objTemplate.Catalog))
                {
                    if (objTemplate.Catalog == ConfigDef.CatlogAreaConf.City)
                    {
                        return true;
                    }
                }

            }
            return false;
        }

        public static bool IsDistrict(this ObjTemplate objTemplate)
        {
            if (objTemplate != null)
            {
                if (!string.IsNullOrWhiteSpace(objTemplate.Catalog))
                {
                    if (objTemplate.Catalog == ConfigDef.CatlogAreaConf.District)
                    {
                        return true;
                    }
                }

            }
            return false;
        }

        public static bool IsCountry(this ObjTemplate objTemplate)
        {
            if (objTemplate != null)
            {
                if (!string.IsNullOrWhiteSpace(objTemplate.Catalog))
                {
                    if (objTemplate.Catalog == ConfigDef.CatlogAreaConf.Country)
                    {
                        return true;
                    }
                }

            }
            return false;
        }


        public static bool IsUPSPower(this ObjTemplate objTemplate)
        {
            if (objTemplate != null)
            {
                if (!string.IsNullOrWhiteSpace(objTemplate.Catalog))
                {
                    // Same substring rule as IsPower with a different literal; a Catalog
                    // containing several keywords can make more than one of these predicates true
                    // at once.
                    if (objTemplate.Catalog.Contains("UPS设备"))
                    {
                        return true;
                    }
                }

            }
            return false;
        }

        public static bool IsAirCond(this ObjTemplate objTemplate)
        {
            if (objTemplate != null)
            {
                if (!string.IsNullOrWhiteSpace(objTemplate.Catalog))
                {
                    if (objTemplate.Catalog.Contains("空调"))
                    {
                        return true;
                    }
                }

            }
            return false;
        }

        public static bool IsNVR(this ObjTemplate objTemplate)
        {
            if (objTemplate != null)
            {
                if (!string.IsNullOrWhiteSpace(objTemplate.Catalog))
                {
                    // "NVR" is matched case-sensitively, so a Catalog spelled in lower case does
                    // not count.
                    if (objTemplate.Catalog.Contains("NVR"))
                    {
                        return true;
                    }
                }

            }
            return false;
        }


        public static bool IsAMMeter(this ObjTemplate objTemplate)
        {
            if (objTemplate != null)
            {
                if (!string.IsNullOrWhiteSpace(objTemplate.Catalog))
                {
                    if (objTemplate.Catalog.Contains("电表"))
                    {
                        return true;
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// Scans the cached templates and returns the first whose Name equals templateName, or null
        /// when none does; if several share a name, dictionary enumeration order decides which one
        /// is returned.
        /// </summary>
        public static ObjTemplate GetByName(string templateName)
        {
            // Reads Md5Templates directly without triggering a load, so this returns null until
            // TemplatesManager has been filled, for example by GetTemplates or a first FindById.
            foreach (var objTemplate in TemplatesManager.Instance.Md5Templates.Values)
            {
                if (objTemplate.Name == templateName)
                {
                    return objTemplate;
                }
            }
            return null;
        }
    }
}
