/*
 * Gives a lazily created shared DeviceTreeHelper instance and the id of the default root area in
 * the device tree.
 */
#region using system library


#region import system namespace


#endregion

#region import thirdty namespace


#endregion

#region import business namespace

using FenroRen.ObjM.VM;
using FenroRen.ObjM.Model;

using GARNOVIA.Common;
#endregion

#region import common namespace

#endregion


#endregion

namespace FenroRen.ObjM.JsObj
{
    public class DeviceTreeHelper
    {
        static DeviceTreeHelper m_Instance;
        public static DeviceTreeHelper Instance
        {
            get
            {
                if (m_Instance == null)
                    m_Instance = new DeviceTreeHelper();
                return m_Instance;
            }
        }
        /// <summary>
        /// Read once from PropertyService when the type is initialised; a null or empty setting
        /// makes DefaultRootAreaID return "1".
        /// </summary>
        private static string _defaultRootAreaID = ICSharpCode.Core.PropertyService.Get("DefaultRootAreaID");
        public static string DefaultRootAreaID { get { return string.IsNullOrEmpty(_defaultRootAreaID) ? "1" : _defaultRootAreaID; } }

    }
}
