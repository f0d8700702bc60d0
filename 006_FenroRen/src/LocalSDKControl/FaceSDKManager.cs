/*
 * Wraps one native capabilities call so that face operations on a device handle return a status
 * code and leave a log trail instead of throwing. Both methods forward their buffers to
 * LocalSdk.STDCapabilitiesConfig with a fixed command code. C# overload resolution picks the
 * raw-pointer wrapper for the IntPtr buffers and the struct-by-reference import for the search
 * structures. A status of 0 is logged as success and any other value as failure, while a thrown
 * exception becomes -1. One shared instance is reached through Instance.
 */
namespace FenroRen.LocalSDKControl
{
    using FenroRen;
    using TelsaFen.Common;
    using System;

    public class FaceSDKManager
    {
        private static FaceSDKManager instance;

        public int FaceChannelConver(int DevHandle, uint dwCommand, ref IntPtr lpInBuffer, uint dwInBufferSize, ref IntPtr lpOutBuffer, uint dwOutBufferSize)
        {
            // If the native call throws, the method returns -1, a non-zero failure value.
            int num = 0;
            try
            {
                // dwCommand is not forwarded; 0x1f42 goes to native code whatever the caller
                // passes.
                num = LocalSdk.STDCapabilitiesConfig(DevHandle, 0x1f42, ref lpInBuffer, dwInBufferSize, ref lpOutBuffer, dwOutBufferSize);
                if (num == 0)
                {
                    LogHelper.Info(this, "LocalSdk.FaceChannelConver:Success");
                }
                else
                {
                    LogHelper.Info(this, "LocalSdk.FaceChannelConver:failed");
                }
            }
            catch (Exception exception)
            {
                num = -1;
                LogHelper.Exception("LocalSdk.FaceChannelConver:Failed", exception);
                LogHelper.Info(this, "LocalSdk.FaceChannelConver:Failed");
            }
            return num;
        }

        /// <summary>
        /// As in FaceChannelConver, dwCommand is ignored and 0x1f41 is always sent; if the call
        /// throws, -1 comes back as a failure value.
        /// </summary>
        public int FaceSearchFaceFunc(int DevHandle, uint dwCommand, ref ABILITY_FCSEARCH_INPUT lpInBuffer, uint dwInBufferSize, ref ABILITY_FCSEARCH_OUTPUT lpOutBuffer, uint dwOutBufferSize)
        {
            int num = 0;
            try
            {
                num = LocalSdk.STDCapabilitiesConfig(DevHandle, 0x1f41, ref lpInBuffer, dwInBufferSize, ref lpOutBuffer, dwOutBufferSize);
                if (num == 0)
                {
                    // sSearchID is read after the call, so the logged value is whatever the input
                    // struct holds once native code returns.
                    LogHelper.Info(this, "LocalSdk.STDCapabilitiesConfig:Success,DeviceId:" + DevHandle + ",searchId:" + lpInBuffer.sSearchID);
                }
                else
                {
                    LogHelper.Info(this, "LocalSdk.STDCapabilitiesConfig:failed,DeviceId:" + DevHandle);
                }
            }
            catch (Exception exception)
            {
                num = -1;
                LogHelper.Exception("LocalSdk.STDCapabilitiesConfig:Failed", exception);
                LogHelper.Info(this, "LocalSdk.STDCapabilitiesConfig:Failed");
            }
            return num;
        }

        public static FaceSDKManager Instance
        {
            get
            {
                // The instance is created on the first read of this property, and the same object
                // is returned on every later read.
                if (instance == null)
                {
                    instance = new FaceSDKManager();
                }
                return instance;
            }
        }
    }
}
