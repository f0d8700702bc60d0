/*
 * Holds fixed Chinese names for metadata fields and the configuration metadata ids, which are kept
 * as strings.
 */
namespace IsFitDomain.ConstDef
{
    public class MeteNameDef
    {
        public const string Street = "街道";
        public const string Longitude = "经度";
        public const string Latitude = "纬度";
        public const string BusinessName = "行业Id";
    }

    public class CfgMeteIdDef
    {
        /// <summary>
        /// The ids are strings, so they are compared as text, not as numbers.
        /// </summary>
        public const string LONGITUDE_METE_ID = "12002";
        public const string LATITUDE_METE_ID = "12003";
        public const string ADDRESS_METE_ID = "12001";
    }
}
