// Stand-in for the browser engine: its one-time start with settings. No engine process is started.
using System.Collections.Generic;

namespace CefSharp
{
    /// <summary>
    /// Settings handed to Cef.Initialize.
    /// </summary>
    public class CefSettings
    {
        public IDictionary<string, string> CefCommandLineArgs { get; } = new Dictionary<string, string>();
    }

    public static class Cef
    {
        private static bool initialized;

        /// <summary>
        /// Starts the engine once per process; a second call returns false.
        /// </summary>
        public static bool Initialize(CefSettings settings)
        {
            if (initialized)
            {
                return false;
            }
            initialized = true;
            return true;
        }
    }
}
