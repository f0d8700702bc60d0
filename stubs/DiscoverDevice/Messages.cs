// Stand-in for the WS-Discovery messages of the DiscoverDevice library (namespace Discover_Devices):
// the Probe that is sent and the SOAP envelopes received, whose body reads into the WS-Discovery
// (2005/04) types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Discover_Devices
{
    internal static class Namespaces
    {
        public const string Soap = "http://www.w3.org/2003/05/soap-envelope";
        public const string Addressing = "http://schemas.xmlsoap.org/ws/2004/08/addressing";
        public const string Discovery = "http://schemas.xmlsoap.org/ws/2005/04/discovery";
        public const string OnvifNetwork = "http://www.onvif.org/ver10/network/wsdl";
    }

    internal static class ProbeMessage
    {
        /// <summary>
        /// The Probe for dn:NetworkVideoTransmitter under the given message id.
        /// </summary>
        public static string Create(Guid messageId)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>"
                + "<s:Envelope xmlns:s=\"" + Namespaces.Soap + "\" xmlns:a=\"" + Namespaces.Addressing + "\" xmlns:d=\"" + Namespaces.Discovery + "\" xmlns:dn=\"" + Namespaces.OnvifNetwork + "\">"
                + "<s:Header>"
                + "<a:Action s:mustUnderstand=\"1\">" + Namespaces.Discovery + "/Probe</a:Action>"
                + "<a:MessageID>urn:uuid:" + messageId + "</a:MessageID>"
                + "<a:ReplyTo><a:Address>" + Namespaces.Addressing + "/role/anonymous</a:Address></a:ReplyTo>"
                + "<a:To s:mustUnderstand=\"1\">urn:schemas-xmlsoap-org:ws:2005:04:discovery</a:To>"
                + "</s:Header>"
                + "<s:Body><d:Probe><d:Types>dn:NetworkVideoTransmitter</d:Types></d:Probe></s:Body>"
                + "</s:Envelope>";
        }
    }

    /// <summary>
    /// 收到的 SOAP 消息
    /// </summary>
    public class DiscoveryMessage
    {
        /// <summary>
        /// Serializers made with a root attribute are not cached by the framework; one per body
        /// type is kept here.
        /// </summary>
        private static readonly Dictionary<Type, XmlSerializer> Serializers = new Dictionary<Type, XmlSerializer>();

        private readonly XmlElement body;

        private DiscoveryMessage(XmlElement body)
        {
            this.body = body;
        }

        internal bool IsProbeMatches
        {
            get { return body.LocalName == "ProbeMatches" && body.NamespaceURI == Namespaces.Discovery; }
        }

        /// <summary>
        /// A SOAP envelope with a body element, or null for anything else.
        /// </summary>
        internal static DiscoveryMessage Parse(byte[] data, int length)
        {
            XmlDocument document = new XmlDocument();
            try
            {
                document.Load(new MemoryStream(data, 0, length));
            }
            catch (XmlException)
            {
                return null;
            }
            XmlNamespaceManager names = new XmlNamespaceManager(document.NameTable);
            names.AddNamespace("s", Namespaces.Soap);
            XmlElement body = document.SelectSingleNode("/s:Envelope/s:Body/*", names) as XmlElement;
            return body == null ? null : new DiscoveryMessage(body);
        }

        /// <summary>
        /// Reads the body into T.
        /// </summary>
        public SoapMessage<T> ToSoapMessage<T>()
        {
            XmlSerializer serializer;
            lock (Serializers)
            {
                if (!Serializers.TryGetValue(typeof(T), out serializer))
                {
                    serializer = new XmlSerializer(typeof(T), new XmlRootAttribute(body.LocalName) { Namespace = body.NamespaceURI });
                    Serializers.Add(typeof(T), serializer);
                }
            }
            using (XmlNodeReader reader = new XmlNodeReader(body))
            {
                return new SoapMessage<T>((T)serializer.Deserialize(reader));
            }
        }
    }

    public class SoapMessage<T>
    {
        internal SoapMessage(T body)
        {
            Body = body;
        }

        public T Body { get; }
    }

    [XmlType(Namespace = Namespaces.Discovery)]
    public class ProbeMatchesType
    {
        [XmlElement("ProbeMatch")]
        public ProbeMatchType[] ProbeMatch { get; set; }
    }

    [XmlType(Namespace = Namespaces.Discovery)]
    public class ProbeMatchType
    {
        [XmlElement(Namespace = Namespaces.Addressing)]
        public EndpointReferenceType EndpointReference { get; set; }

        public ScopesType Scopes { get; set; }

        /// <summary>
        /// 服务地址（空格分隔）
        /// </summary>
        public string XAddrs { get; set; }
    }

    [XmlType(Namespace = Namespaces.Addressing)]
    public class EndpointReferenceType
    {
        public string Address { get; set; }
    }

    [XmlType(Namespace = Namespaces.Discovery)]
    public class ScopesType
    {
        /// <summary>
        /// 范围（URI 列表，空格分隔）
        /// </summary>
        [XmlText]
        public string Text { get; set; }
    }
}
