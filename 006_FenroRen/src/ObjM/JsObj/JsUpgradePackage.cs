/*
 * Describes an upgrade package as plain properties: identity, name, file name, template, version,
 * the version it suits, manufacturer, description, a checksum, a download URL, a size and a count.
 * Every member is a field-backed property with no validation or conversion, so the timestamp stays
 * as text and each value is stored exactly as assigned. String members default to null and numeric
 * ones to 0 until set.
 */
using System;

namespace FenroRen.ObjM.JsObj
{
    public class JsUpgradePackage
    {
        private String fileNameP;
        private String idP;
        private String nameP;
        private String objTemplateP;
        /// <summary>
        /// size is a long, so values above int.MaxValue (2,147,483,647) fit without overflow.
        /// </summary>
        private long sizeP;
        /// <summary>
        /// The upload time is kept as a string and never parsed here, so its format is whatever the
        /// producer supplied.
        /// </summary>
        private String uploadTimestampStrP;
        private String versionP;
        private String descriptionP;
        private String manufacturerP;
        private String suitVersionP;
        private String checksumP;//增加对比json文件中的MD5码
        private string urlP;//升级包下载链接
        private int totalNubP;
        public String fileName
        {
            set { fileNameP = value;}
            get { return fileNameP; }
        }
        public String id
        {
            set { idP = value; }
            get { return idP; }
        }
        public String name
        {
            set { nameP = value; }
            get { return nameP; }
        }
        public String objTemplate
        {
            set { objTemplateP = value; }
            get { return objTemplateP; }
        }
        public long size
        {
            set { sizeP = value; }
            get { return sizeP; }
        }
        public String uploadTimestampStr
        {
            set { uploadTimestampStrP = value; }
            get { return uploadTimestampStrP; }
        }
        public String version 
        {
            set { versionP = value; }
            get { return versionP; }
        }
        public String description
        {
            set { descriptionP = value; }
            get { return descriptionP; }
        }
        public String manufacturer
        {
            set { manufacturerP = value; }
            get { return manufacturerP; }
        }
        public String suitVersion
        {
            set { suitVersionP = value; }
            get { return suitVersionP; }
        }

        public String checksum
        {
            set { checksumP = value; }
            get { return checksumP; }
        }

        public string url
        {
            get { return urlP; }
            set { urlP = value; }
        }

        public int totalNub
        {
            get { return totalNubP; }
            set { totalNubP = value; }
        }
    }
    
}
