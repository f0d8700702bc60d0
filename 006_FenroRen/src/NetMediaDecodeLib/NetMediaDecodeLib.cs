/*
 * Declares the delegate that handlers of a COM error-notification event must match.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;

namespace NetMediaDecodeLib
{
    /// <summary>
    /// TypeIdentifier binds this delegate to its COM type by GUID and type name; handlers receive
    /// only the integer error code.
    /// </summary>
    [TypeIdentifier("424f2dc3-7387-469e-8bd0-546f52ed5550", "NetMediaDecodeLib._INetMediaDecodeEvents_NotifyErrorEventHandler")]
    public delegate void _INetMediaDecodeEvents_NotifyErrorEventHandler(int errcode);

}
