/*
 * Event data for two control events: one carries the typed gateway IP address, the other has no
 * data and only signals a device type change.
 */
using System;

namespace PelreTor.Ctrl
{
    /// <summary>
    /// 网关 IP 输入改变
    /// </summary>
    public class IpaddressChangeEventArgs : EventArgs
    {
        public IpaddressChangeEventArgs(string ipAddress)
        {
            IpAddress = ipAddress;
        }

        public string IpAddress { get; private set; }
    }

    /// <summary>
    /// 设备类型选择改变
    /// </summary>
    public class CustomEventArgs : EventArgs
    {
    }
}
