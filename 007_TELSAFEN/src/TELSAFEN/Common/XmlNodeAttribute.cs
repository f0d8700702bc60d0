/*
 * Describes XML nodes for mapping: XmlNodeAttributeValue collects, for one node, its own and its
 * parent's names, a distinguishing attribute name and value for each, and any other attribute
 * values keyed by name. XmlNodeAttribute tags a code element with a parent and node name, and
 * XmlAttribute carries a name and value pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelsaFen.Common
{
    public class XmlNodeAttributeValue
    {
        /// <summary>
        /// 唯一属性名
        /// </summary>
        public string UniqueAttrName { get; set; }

        /// <summary>
        /// 唯一属性值
        /// </summary>
        public string UniqueParentAttrValue { get; set; }

        /// <summary>
        /// 唯一属性名
        /// </summary>
        public string UniqueParentAttrName { get; set; }

        /// <summary>
        /// 属性值属性名
        /// </summary>
        public string UniqueAttrValue { get; set; }
        
        public string ParentNodeName { get; set; }

        public string NodeName { get; set; }

        /// <summary>
        /// 其它属性值
        /// </summary>
        public Dictionary<string, string> AttributeNameValues = new Dictionary<string, string>();

        /// <summary>
        /// Only the names are fixed here; both unique values stay null until the setters below are
        /// called.
        /// </summary>
        public XmlNodeAttributeValue(string parentNodeName, string nodeName, string uniqueAttrName, string uniqueParentAttrName)
        {
            ParentNodeName = parentNodeName;
            NodeName = nodeName;
            UniqueAttrName = uniqueAttrName;
            UniqueParentAttrName = uniqueParentAttrName;
        }

        public void SetParentUniqueAttrValue(string value)
        {
            UniqueParentAttrValue = value;
        }

        public void SetUniqueAttrValue(string value)
        {
            UniqueAttrValue = value;
        }

        /// <summary>
        /// Indexer assignment means a repeated attributeName replaces the earlier value instead of
        /// throwing, while a null name throws ArgumentNullException.
        /// </summary>
        public void SetAttributeValue(string attributeName, string value)
        {
            AttributeNameValues[attributeName] = value;
        }
    }

    /// <summary>
    /// AllowMultiple is left at its default of false, so each target carries at most one instance.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class XmlNodeAttribute : System.Attribute
    {
        public string ParentNodeName { get; set; }

        public string NodeName { get; set; }

        public XmlNodeAttribute(string pName, string name)
        {
            ParentNodeName = pName;
            NodeName = name;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class XmlAttribute : System.Attribute
    {
        public string Name { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// With no constructor parameters, Name and Value are supplied as named arguments where the
        /// attribute is applied.
        /// </summary>
        public XmlAttribute()
        { }
    }
}
