/*
 * Tests two parts of the browser control: the process-wide certificate callback that ChromeUtils
 * registers, and BrowserKeyboardHandler's key hook. The certificate test changes
 * ServicePointManager's global callback, so the finally block puts the previous one back even when
 * an assertion fails.
 */
using System.Net;
using System.Net.Security;
using ChromiumBrowser.Wpf;
using CefSharp;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The browser control's certificate rule and its key handling.
    /// </summary>
    public class ChromiumBrowserTests
    {
        [Fact]
        public void CertificateIsAcceptedOnlyWithoutPolicyErrorsAndRegisteredOnce()
        {
            RemoteCertificateValidationCallback before = ServicePointManager.ServerCertificateValidationCallback;
            try
            {
                ChromeUtils.RegisterRemoteCertificateValidate();
                ChromeUtils.RegisterRemoteCertificateValidate();
                RemoteCertificateValidationCallback check = ServicePointManager.ServerCertificateValidationCallback;

                // Registering twice must still leave one delegate in the invocation list, so a
                // repeated call does not add a second check.
                Assert.Single(check.GetInvocationList());
                // Sender, certificate and chain are all null, so the callback must decide by the
                // policy errors alone.
                Assert.True(check(null, null, null, SslPolicyErrors.None));
                Assert.False(check(null, null, null, SslPolicyErrors.RemoteCertificateNameMismatch));
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback = before;
            }
        }

        [Fact]
        public void OnlyRawKeyDownReachesTheKeyHook()
        {
            int seen = 0;
            BrowserKeyboardHandler handler = new BrowserKeyboardHandler();
            handler.OnBrowserKeyDown = args =>
            {
                seen = args.WindowsKeyCode;
                return true;
            };
            bool shortcut = false;

            // A key-up for code 116 returns false and leaves seen at 0, so the hook never ran; the
            // raw key-down then returns the hook's true.
            Assert.False(handler.OnPreKeyEvent(null, null, KeyType.KeyUp, 116, 0, CefEventFlags.None, false, ref shortcut));
            Assert.Equal(0, seen);
            Assert.True(handler.OnPreKeyEvent(null, null, KeyType.RawKeyDown, 116, 0, CefEventFlags.None, false, ref shortcut));
            Assert.Equal(116, seen);
        }
    }
}
