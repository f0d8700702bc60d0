/*
 * Converts objects to and from XML text with XmlSerializer, and uses that round trip to copy an
 * object. Serialization and deserialization errors are shown in a message box instead of being
 * thrown. Callers therefore get partial text, null or a default value rather than an exception.
 * CloneByXML chains ToXML and FromXMLAccordingType using the source's runtime type.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using Xceed.Wpf.Toolkit;
namespace GARNOVIA.Common
{
    public class XMLConvert
    {
        /// <summary>
        /// 将一个对象转换为xml格式
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="objTarget"></param>
        /// <returns></returns>
        public static string ToXML<T>(T objTarget)
        {
            MemoryStream stream = new MemoryStream();
            // Uses the runtime type, so a derived object passed as its base type is serialized
            // with its own public members; a null argument throws here.
            XmlSerializer xmlser = new XmlSerializer(objTarget.GetType());
            try
            {
                xmlser.Serialize(stream, objTarget);
            }
            catch(InvalidOperationException ex)
            {
                MessageBox.Show(ex.ToString());
            }
            // Rewinds so the reader starts at the beginning; after a failed Serialize it returns
            // whatever was written before the error.
            stream.Position = 0;
            StreamReader stmr = new StreamReader(stream);
            string xml = stmr.ReadToEnd();
            stmr.Dispose();
            stream.Dispose();
            return xml;
        }
        /// <summary>
        /// 将xml转换为一个对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static T FromXML<T>(string xml)
        {
            var objRet = FromXMLAccordingType(xml, typeof(T));

            // A failed deserialization returns null, which is not a T, so the result becomes
            // default(T).
            if (objRet is T)
            {
                return (T)objRet;
            }
            return default(T);
        }
        /// <summary>
        /// 根据类型将xml转换为一个对象
        /// </summary>
        /// <param name="xml">xml字符串</param>
        /// <param name="type">转换目标类型</param>
        /// <returns></returns>
        private static object FromXMLAccordingType(string xml, Type type)
        {
            StringReader strReader = new StringReader(xml);
            XmlSerializer xmlser = new XmlSerializer(type);
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                // With DTD processing prohibited and no resolver set, input with a DOCTYPE raises
                // an exception, which ends in the message box and a null result.
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;
                XmlReader xmlReader = XmlReader.Create(strReader, settings);
                return xmlser.Deserialize(xmlReader);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }
            return null;
        }

        public static object CloneByXML(Object objSource)
        {
            String xmlStr = XMLConvert.ToXML(objSource);
            // Empty text from a failed serialization gives null without attempting to parse it.
            if (!string.IsNullOrEmpty(xmlStr))
            {
                return FromXMLAccordingType(xmlStr, objSource.GetType());
            }
            else
            {
                return null;
            }
        }

    }
}
