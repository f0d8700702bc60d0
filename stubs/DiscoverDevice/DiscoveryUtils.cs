// Stand-in for the reply helpers of the DiscoverDevice library (namespace Discover_Devices): turns
// a ProbeMatches reply into one record per matched device.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Discover_Devices
{
    public class DeviceDiscoveryData
    {
        /// <summary>
        /// 设备端点标识（urn:uuid: 之后的部分）
        /// </summary>
        public string UUID { get; set; }

        /// <summary>
        /// 应答设备的 IP 地址
        /// </summary>
        public string EndPointAddress { get; set; }

        /// <summary>
        /// 服务地址（XAddrs）
        /// </summary>
        public List<string> ServiceAddresses { get; set; }

        /// <summary>
        /// 范围，空格分隔
        /// </summary>
        public string Scopes { get; set; }
    }

    public static class DiscoveryUtils
    {
        private const string UuidPrefix = "urn:uuid:";

        public static List<DeviceDiscoveryData> GetDevices(SoapMessage<ProbeMatchesType> message, IPAddress sender)
        {
            List<DeviceDiscoveryData> devices = new List<DeviceDiscoveryData>();
            if (message.Body == null || message.Body.ProbeMatch == null)
            {
                return devices;
            }
            foreach (ProbeMatchType match in message.Body.ProbeMatch)
            {
                string address = match.EndpointReference?.Address?.Trim() ?? string.Empty;
                if (address.StartsWith(UuidPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    address = address.Substring(UuidPrefix.Length);
                }
                devices.Add(new DeviceDiscoveryData
                {
                    UUID = address,
                    EndPointAddress = sender.ToString(),
                    ServiceAddresses = (match.XAddrs ?? string.Empty).Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList(),
                    Scopes = Normalize(match.Scopes?.Text)
                });
            }
            return devices;
        }

        /// <summary>
        /// The list's entries separated by single spaces.
        /// </summary>
        private static string Normalize(string list)
        {
            return string.Join(" ", (list ?? string.Empty).Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
        }
    }
}
