/*
 * Defines the data shapes for a face search and its results. FaceSearchAllCondi bundles the filter
 * settings with the ability input and output records. FCSearchResult, MatchElement and RectDefTest
 * are plain in-memory classes. FCSearchResultXml, FaceRetInfo1 and RectDef1 carry XmlSerializer
 * attributes, so an FCSearchResult XML document maps onto them by element name.
 */
using FenroRen;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace EasyPicMap.Model
{
    public class FaceSearchAllCondi
    {
        public FaceFilterInfo FFIinfo { get; set; }
        public ABILITY_FCSEARCH_INPUT FCSEARCH_INPUT { get; set; }
        public ABILITY_FCSEARCH_OUTPUT FCSEARCH_OUTPUT { get; set; }
    }

    public class FCSearchResult
    {
        public string searchID { get; set; }
        public string responseStatus { get; set; }
        public string responseStatusStrg { get; set; }
        public int numOfMatches { get; set; }
        public int totalMatches { get; set; }

        /// <summary>
        /// This is a public field, not a property, and starts as 50 null slots. Nothing here ties
        /// the number of filled slots to numOfMatches, so slots that are never set stay null.
        /// </summary>
        public MatchElement[] MatchList = new MatchElement[50];
    }

    public class MatchElement
    {
        public string snapPicURL { get; set; }
        public DateTime snapTime { get; set; }
        public string facePicURL { get; set; }
        public string glass { get; set; }
        public string smile { get; set; }
        public double similarity { get; set; }
        public RectDefTest Rect { get; set; }
        public int channelID { get; set; }

        public string name { get; set; }
        public string sex { get; set; }
        public string ageGroup { get; set; }
        public string mask { get; set; }
    }

    public class RectDefTest
    {
        public double height { get; set; }
        public double width { get; set; }
        public double x { get; set; }
        public double y { get; set; }
    }


    /// <summary>
    /// XmlRoot maps an FCSearchResult document element onto this class during XmlSerializer
    /// deserialization.
    /// </summary>
    [XmlRoot("FCSearchResult")]
    public class FCSearchResultXml
    {
        private string _version;
        [XmlAttribute("version")]
        public string version
        {
            get { return _version; }
            set { _version = value; }
        }

        private string _xmlns;
        [XmlAttribute("xmlns")]
        public string xmlns
        {
            get { return _xmlns; }
            set { _xmlns = value; }
        }

        [XmlElement("searchID")]
        public string searchID { get; set; }
        [XmlElement("responseStatus")]
        public string responseStatus { get; set; }
        [XmlElement("responseStatusStrg")]
        public string responseStatusStrg { get; set; }
        [XmlElement("numOfMatches")]
        public int numOfMatches { get; set; }
        [XmlElement("totalMatches")]
        public int totalMatches { get; set; }

        /// <summary>
        /// XmlElement on a list maps each repeated MatchList element, which has no wrapper, to one
        /// FaceRetInfo1 item. Three MatchList elements in the XML give a list of three.
        /// </summary>
        [XmlElement("MatchList")]
        public List<FaceRetInfo1> MatchList { get; set; }
    }

    /// <summary>
    /// This root name takes effect only when a MatchElement document is deserialized on its own.
    /// Inside FCSearchResultXml, the element name comes from the MatchList attribute instead.
    /// </summary>
    [XmlRoot("MatchElement")]
    public class FaceRetInfo1
    {
        [XmlElement("snapPicURL")]
        public string snapPicURL { get; set; }
        /// <summary>
        /// XmlSerializer reads a DateTime in the xs:dateTime text format. Text in any other format
        /// makes deserialization fail.
        /// </summary>
        [XmlElement("snapTime")]
        public DateTime snapTime { get; set; }
        [XmlElement("facePicURL")]
        public string facePicURL { get; set; }
        [XmlElement("glass")]
        public string glass { get; set; }
        [XmlElement("smile")]
        public string smile { get; set; }
        [XmlElement("similarity")]
        public double similarity { get; set; }
        
        [XmlElement("channelID")]
        public int channelID { get; set; }

        [XmlElement("name")]
        public string name { get; set; }
        [XmlElement("sex")]
        public string sex { get; set; }
        [XmlElement("ageGroup")]
        public string ageGroup { get; set; }
        [XmlElement("mask")]
        public string mask { get; set; }
    }

    /// <summary>
    /// Gives the same four rectangle fields as RectDefTest, mapped to height, width, x and y XML
    /// elements.
    /// </summary>
    public class RectDef1
    {
        [XmlElement("height")]
        public double height { get; set; }
        [XmlElement("width")]
        public double width { get; set; }
        [XmlElement("x")]
        public double x { get; set; }
        [XmlElement("y")]
        public double y { get; set; }
    }
}
