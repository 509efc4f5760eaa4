/*
 * Wraps WinHTTP to ask which proxy a PAC script picks for a URL. A session opened without a proxy
 * fetches and runs the script at pacUri. The proxy string that WinHTTP returns is copied into a
 * managed string, and its unmanaged buffers are then freed. The session handle is closed through
 * finally on every path.
 */
using System;
using System.Runtime.InteropServices;

namespace EDefterForms
{
    /// <summary>
    /// Finds the proxy for a URL from a PAC script through WinHTTP. Returns null when the script
    /// gives no proxy; where WinHTTP is missing (not Windows) the call throws, which
    /// ConfigureProxy swallows.
    /// </summary>
    [ComVisible(false)]
    public static class Proxy
    {
        /// <summary>
        /// Makes the session itself connect directly, including when it fetches the PAC script.
        /// </summary>
        private const int WINHTTP_ACCESS_TYPE_NO_PROXY = 1;
        /// <summary>
        /// Tells WinHttpGetProxyForUrl to take the script from lpszAutoConfigUrl instead of
        /// detecting one.
        /// </summary>
        private const int WINHTTP_AUTOPROXY_CONFIG_URL = 2;

        /// <summary>
        /// The field order and Unicode strings must match the native structure, because it is
        /// passed by reference to WinHTTP.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WINHTTP_AUTOPROXY_OPTIONS
        {
            public int dwFlags;
            public int dwAutoDetectFlags;
            public string lpszAutoConfigUrl;
            public IntPtr lpvReserved;
            public int dwReserved;
            public bool fAutoLogonIfChallenged;
        }

        /// <summary>
        /// WinHTTP fills these pointers with memory that the caller has to release with GlobalFree.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WINHTTP_PROXY_INFO
        {
            public int dwAccessType;
            public IntPtr lpszProxy;
            public IntPtr lpszProxyBypass;
        }

        [DllImport("winhttp.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr WinHttpOpen(string userAgent, int accessType, string proxyName, string proxyBypass, int flags);

        [DllImport("winhttp.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool WinHttpGetProxyForUrl(IntPtr session, string url, ref WINHTTP_AUTOPROXY_OPTIONS options, out WINHTTP_PROXY_INFO proxyInfo);

        [DllImport("winhttp.dll")]
        private static extern bool WinHttpCloseHandle(IntPtr handle);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GlobalFree(IntPtr mem);

        public static string GetProxyForUrlUsingPac(string url, string pacUri)
        {
            var session = WinHttpOpen("EDefter", WINHTTP_ACCESS_TYPE_NO_PROXY, null, null, 0);
            try
            {
                // fAutoLogonIfChallenged lets WinHTTP send the user's Windows credentials if the
                // server of the script asks for them.
                var options = new WINHTTP_AUTOPROXY_OPTIONS { dwFlags = WINHTTP_AUTOPROXY_CONFIG_URL, lpszAutoConfigUrl = pacUri, fAutoLogonIfChallenged = true };
                // A failed call, for example when the script cannot be fetched or run, also gives
                // null.
                if (!WinHttpGetProxyForUrl(session, url, ref options, out var info)) return null;
                // The string is copied before the buffer is freed; PtrToStringUni turns a zero
                // pointer into null.
                var proxy = Marshal.PtrToStringUni(info.lpszProxy);
                if (info.lpszProxy != IntPtr.Zero) GlobalFree(info.lpszProxy);
                if (info.lpszProxyBypass != IntPtr.Zero) GlobalFree(info.lpszProxyBypass);
                return proxy;
            }
            finally
            {
                WinHttpCloseHandle(session);
            }
        }
    }
}
