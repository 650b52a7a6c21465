/*
 * Configures the embedded web browser environment for the current process. It keeps a static list
 * of registered GWebBrowser controls that are shown, hidden or floated together. It reads and sets
 * the urlmon session user agent, caching the default agent on first use. It writes Internet
 * Explorer FeatureControl values under HKEY_CURRENT_USER, keyed by the running module's file name,
 * with emulation levels chosen from the installed mshtml.dll version. It also looks up WinINet
 * cache entries, passes COM objects to the internet session through two adapter classes, clears
 * cache files, and parses query strings with QueryCollection.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.InteropServices;
using WUL.Ctrls;

public static class WebBrowserHelper
{
    /// <summary>
    /// Wraps an IComTransferItem so it can be handed to the session as an IComCallback; the wrapped
    /// item is the adapter's only state.
    /// </summary>
    private class CallbackAdapter : IComCallback
    {
        private IComTransferItem item;

        public CallbackAdapter(IComTransferItem source)
        {
            item = source;
        }

        /// <summary>
        /// Each of the three known interface ids is answered with a COM pointer for that interface
        /// on the wrapped item, and 0 is returned.
        /// </summary>
        public int QueryCallback(object context, Guid interfaceId, out IntPtr result)
        {
            if (interfaceId == typeof(IComDeviceStore).GUID)
            {
                result = Marshal.GetComInterfaceForObject(item, typeof(IComDeviceStore));
                return 0;
            }
            if (interfaceId == typeof(IComTransferItemEx).GUID)
            {
                result = Marshal.GetComInterfaceForObject(item, typeof(IComTransferItemEx));
                return 0;
            }
            if (interfaceId == typeof(IComTransferItem).GUID)
            {
                result = Marshal.GetComInterfaceForObject(item, typeof(IComTransferItem));
                return 0;
            }
            // This fixed GUID is answered with the item's IUnknown pointer rather than a typed
            // interface.
            if (interfaceId == new Guid("00000000-0000-0000-C000-000000000046"))
            {
                result = Marshal.GetIUnknownForObject(item);
                return 0;
            }
            result = IntPtr.Zero;
            // Any other id gets a null pointer and a negative failure code.
            return -2147467262;
        }

        /// <summary>
        /// Enabling or disabling is accepted without effect, and 0 reports success.
        /// </summary>
        public int SetCallbackEnabled(bool enabled)
        {
            return 0;
        }
    }

    /// <summary>
    /// Same query logic as CallbackAdapter, but it wraps an IComTransferItemEx;
    /// RegisterProtocolHandler uses this one.
    /// </summary>
    private class ProtocolCallbackAdapter : IComCallback
    {
        private IComTransferItemEx item;

        public ProtocolCallbackAdapter(IComTransferItemEx source)
        {
            item = source;
        }

        public int QueryCallback(object context, Guid interfaceId, out IntPtr result)
        {
            if (interfaceId == typeof(IComDeviceStore).GUID)
            {
                result = Marshal.GetComInterfaceForObject(item, typeof(IComDeviceStore));
                return 0;
            }
            if (interfaceId == typeof(IComTransferItemEx).GUID)
            {
                result = Marshal.GetComInterfaceForObject(item, typeof(IComTransferItemEx));
                return 0;
            }
            if (interfaceId == typeof(IComTransferItem).GUID)
            {
                result = Marshal.GetComInterfaceForObject(item, typeof(IComTransferItem));
                return 0;
            }
            if (interfaceId == new Guid("00000000-0000-0000-C000-000000000046"))
            {
                result = Marshal.GetIUnknownForObject(item);
                return 0;
            }
            result = IntPtr.Zero;
            return -2147467262;
        }

        public int SetCallbackEnabled(bool enabled)
        {
            return 0;
        }
    }

    /// <summary>
    /// Option id passed to both UrlMkGetSessionOption and UrlMkSetSessionOption to read or write
    /// the user agent string.
    /// </summary>
    private const int UrlmonOptionUserAgent = 268435457;

    private const int ErrorNoMoreItems = 259;

    private const int ErrorInsufficientBuffer = 122;

    /// <summary>
    /// Filled once from urlmon on the first AppendUserAgent call and reused as the base for every
    /// later call.
    /// </summary>
    private static string defaultUserAgent;

    /// <summary>
    /// The last agent built by AppendUserAgent, returned by UserAgent(); calling SetUserAgent
    /// directly does not update it.
    /// </summary>
    private static string currentUserAgent;

    /// <summary>
    /// Holds every control passed to RegisterBrowser; entries are never removed, and a control
    /// registered twice is toggled twice.
    /// </summary>
    private static List<GWebBrowser> browsers;

    [DllImport("urlmon.dll", CharSet = CharSet.Ansi)]
    private static extern int UrlMkSetSessionOption(int option, string buffer, int bufferLength, int reserved);

    [DllImport("urlmon.dll", CharSet = CharSet.Ansi)]
    private static extern int UrlMkGetSessionOption(int option, [In][Out] System.Text.StringBuilder buffer, int bufferLength, out int resultLength, int reserved);

    [DllImport("urlmon.dll")]
    private static extern int CoInternetGetSession(int mode, out IComTransferSink session, int reserved);

    [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
    public static extern bool GetUrlCacheEntryInfo([MarshalAs(UnmanagedType.LPTStr)] string url, out CacheEntryInfo entryInfo, ref int entryInfoSize);

    /// <summary>
    /// This IntPtr overload lets GetCacheEntryName probe the required size with a null buffer
    /// before allocating one.
    /// </summary>
    [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
    public static extern bool GetUrlCacheEntryInfo([MarshalAs(UnmanagedType.LPTStr)] string url, IntPtr entryInfo, ref int entryInfoSize);

    public static void RegisterBrowser(GWebBrowser browser)
    {
        browsers.Add(browser);
    }

    public static void SetBrowsersFloating(bool floating)
    {
        foreach (GWebBrowser item in browsers)
        {
            item.WindowFloating = floating;
        }
    }

    public static void SetBrowsersVisible(bool visible)
    {
        foreach (GWebBrowser item in browsers)
        {
            ((GControl)item).Visible = visible;
        }
    }

    static WebBrowserHelper()
    {
        browsers = new List<GWebBrowser>();
    }

    /// <summary>
    /// Uses a two-call WinINet pattern. The first call passes a null buffer and size 0, so the
    /// needed size comes back in size with last error ErrorInsufficientBuffer; only then is a
    /// buffer of that size allocated and the call repeated. Any other error, such as a URL not in
    /// the cache, leaves the buffer null and returns string.Empty. The struct is read out of the
    /// buffer before the buffer is freed, and its string_1 field is returned.
    /// </summary>
    public static string GetCacheEntryName(string url)
    {
        CacheEntryInfo entry = default(CacheEntryInfo);
        int size = (entry.int_0 = Marshal.SizeOf(entry));
        size = 0;
        IntPtr buffer = IntPtr.Zero;
        GetUrlCacheEntryInfo(url, IntPtr.Zero, ref size);
        if (Marshal.GetLastWin32Error() == ErrorInsufficientBuffer)
        {
            buffer = Marshal.AllocCoTaskMem(size);
        }
        if (!buffer.Equals(IntPtr.Zero))
        {
            GetUrlCacheEntryInfo(url, buffer, ref size);
            entry = (CacheEntryInfo)Marshal.PtrToStructure(buffer, typeof(CacheEntryInfo));
            Marshal.FreeCoTaskMem(buffer);
            return entry.string_1;
        }
        return string.Empty;
    }

    public static void RegisterSessionCallback(string scheme, IComTransferItem item)
    {
        // Only a zero return from CoInternetGetSession counts as success; otherwise nothing is
        // registered and no error reaches the caller.
        if (CoInternetGetSession(0, out var session, 0) == 0)
        {
            // The item goes to the session wrapped in a CallbackAdapter, along with the
            // IComTransferItemEx id and the scheme, which is also passed as a one-element array.
            session.BeginTransfer(new CallbackAdapter(item), typeof(IComTransferItemEx).GUID, scheme, 1, new string[] { scheme }, 0);
        }
    }

    public static void RegisterProtocolHandler(string scheme, Guid classId, IComTransferItemEx item)
    {
        if (CoInternetGetSession(0, out var session, 0) == 0)
        {
            // PauseTransfer is called for the scheme first; CompleteTransfer then hands over a
            // ProtocolCallbackAdapter wrapping the item under the same scheme.
            session.PauseTransfer(null, scheme);
            ProtocolCallbackAdapter adapter = new ProtocolCallbackAdapter(item);
            session.CompleteTransfer(adapter, typeof(IComTransferItemEx).GUID, scheme);
        }
    }

    public static void AppendUserAgent(string suffix)
    {
        if (Type.GetType("Mono.Runtime") != null)
        {
            // Mono: no urlmon or MSHTML to ask or set; the browser keeps its own agent.
            return;
        }
        // On the first call defaultUserAgent is null, so the builder starts empty and urlmon fills
        // it. Later calls start from the cached default, so each call gives the default plus one
        // suffix, and suffixes from earlier calls do not pile up. The capacity of 1024 is also the
        // buffer length urlmon is told it may fill.
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(defaultUserAgent, 1024);
        int resultLength;
        if (string.IsNullOrEmpty(defaultUserAgent))
        {
            UrlMkGetSessionOption(UrlmonOptionUserAgent, stringBuilder, stringBuilder.Capacity, out resultLength, 0);
            defaultUserAgent = stringBuilder.ToString();
        }
        int major = MshtmlVersion().Major;
        // With mshtml major 8 or higher, the "MSIE 7.0" and "Mozilla/4.0" parts of the agent are
        // rewritten; for major 11, they become "MSIE 11.0" and "Mozilla/5.0". The suffix follows a
        // ';' with no space, so a suffix X gives the agent followed by ";X".
        if (major >= 8)
        {
            stringBuilder.Replace("MSIE 7.0", string.Format("MSIE {0}.0", major));
            stringBuilder.Replace("Mozilla/4.0", "Mozilla/5.0");
        }
        stringBuilder.Append(";");
        stringBuilder.Append(suffix);
        currentUserAgent = stringBuilder.ToString();
        SetUserAgent(currentUserAgent);
    }

    public static void SetUserAgent(string userAgent)
    {
        // Passes the string's character count as the buffer length; currentUserAgent is left
        // unchanged.
        UrlMkSetSessionOption(UrlmonOptionUserAgent, userAgent, userAgent.Length, 0);
    }

    public static void SetBrowserEmulation(ErrorCode version)
    {
        // Nothing is written unless the installed mshtml major version is at least the enum's
        // integer value. The mapping is Code7 to 7000, Code8 to 8888, Code9 to 9000, Code10 to
        // 10000 and Code11 to 11000. Any other value leaves 0, which SetFeatureValue treats as
        // deleting the entry.
        if (MshtmlVersion().Major >= (int)version)
        {
            int emulation = 0;
            switch (version)
            {
                case ErrorCode.Code7:
                    emulation = 7000;
                    break;
                case ErrorCode.Code8:
                    emulation = 8888;
                    break;
                case ErrorCode.Code9:
                    emulation = 9000;
                    break;
                case ErrorCode.Code10:
                    emulation = 10000;
                    break;
                case ErrorCode.Code11:
                    emulation = 11000;
                    break;
            }
            SetFeatureValue("FEATURE_BROWSER_EMULATION", emulation);
        }
    }

    private static void SetFeatureValue(string feature, int value)
    {
        // CreateSubKey opens the FeatureControl subkey, creating it if missing; the value name is
        // the current process's main module file name.
        feature = ("SOFTWARE\\Microsoft\\Internet Explorer\\MAIN\\FeatureControl\\" + feature);
        using RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(feature);
        string moduleName = System.Diagnostics.Process.GetCurrentProcess().MainModule.ModuleName;
        // A value of zero removes the entry instead of storing 0.
        if (value == 0)
        {
            registryKey.DeleteValue(moduleName);
        }
        else
        {
            registryKey.SetValue(moduleName, value);
        }
    }

    public static void SetDefaultEmulation()
    {
        // mshtml 9 or older asks for Code9, versions 10 and 11 ask for their own level, and
        // anything newer falls back to Code10. With mshtml 11, this ends up writing 11000.
        if (MshtmlVersion().Major <= 9)
        {
            SetBrowserEmulation(ErrorCode.Code9);
        }
        else if (MshtmlVersion().Major == 10)
        {
            SetBrowserEmulation(ErrorCode.Code10);
        }
        else if (MshtmlVersion().Major == 11)
        {
            SetBrowserEmulation(ErrorCode.Code11);
        }
        else
        {
            SetBrowserEmulation(ErrorCode.Code10);
        }
    }

    public static void SetGpuRendering(bool enabled)
    {
        string keyPath = "Software\\Microsoft\\Internet Explorer\\Main\\FeatureControl\\FEATURE_GPU_RENDERING";
        using RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(keyPath);
        string moduleName = System.Diagnostics.Process.GetCurrentProcess().MainModule.ModuleName;
        // Enabling writes 1. Disabling deletes the value only when GetValue finds one, since the
        // one-argument DeleteValue throws for a missing value.
        if (enabled)
        {
            registryKey.SetValue(moduleName, 1);
            return;
        }
        object value = registryKey.GetValue(moduleName);
        if (value != null)
        {
            registryKey.DeleteValue(moduleName);
        }
    }

    public static void SetScriptUrlMitigation(bool enabled)
    {
        string keyPath = "Software\\Microsoft\\Internet Explorer\\Main\\FeatureControl\\FEATURE_SCRIPTURL_MITIGATION";
        using RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(keyPath);
        string moduleName = System.Diagnostics.Process.GetCurrentProcess().MainModule.ModuleName;
        if (enabled)
        {
            registryKey.SetValue(moduleName, 1);
        }
        else
        {
            // The false argument turns a missing value into a no-op instead of an exception.
            registryKey.DeleteValue(moduleName, false);
        }
    }

    /// <summary>
    /// A null query or encoding throws ArgumentNullException. One leading '?' is dropped, so "?a=1"
    /// and "a=1" give the same writable, URL-decoded collection.
    /// </summary>
    public static NameValueCollection ParseQueryString(string query, System.Text.Encoding encoding)
    {
        if (query == null)
        {
            throw new ArgumentNullException("query");
        }
        if (encoding == null)
        {
            throw new ArgumentNullException("encoding");
        }
        if (query.Length > 0 && query[0] == '?')
        {
            query = query.Substring(1);
        }
        return new QueryCollection(query, false, true, encoding);
    }

    public static Version MshtmlVersion()
    {
        // The version comes from mshtml.dll in the system folder, and the result keeps all four
        // parts of its file version.
        string mshtml = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "mshtml.dll");
        if (!System.IO.File.Exists(mshtml))
        {
            // Mono: no MSHTML, so no browser version to emulate or report.
            return new Version(0, 0);
        }
        System.Diagnostics.FileVersionInfo versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(mshtml);
        return new Version(versionInfo.FileMajorPart, versionInfo.FileMinorPart, versionInfo.FileBuildPart, versionInfo.FilePrivatePart);
    }

    public static string UserAgent()
    {
        return currentUserAgent;
    }

    /// <summary>
    /// Deletes the files in the tree recursively but leaves every directory in place; TryDeleteFile
    /// swallows per-file failures such as a locked file.
    /// </summary>
    private static void DeleteDirectoryFiles(string path)
    {
        System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(path);
        System.IO.FileInfo[] files = directoryInfo.GetFiles();
        System.IO.FileInfo[] array = files;
        foreach (System.IO.FileInfo fileInfo in array)
        {
            TryDeleteFile(fileInfo.FullName);
        }
        System.IO.DirectoryInfo[] directories = directoryInfo.GetDirectories();
        System.IO.DirectoryInfo[] array2 = directories;
        foreach (System.IO.DirectoryInfo directoryInfo2 in array2)
        {
            DeleteDirectoryFiles(directoryInfo2.FullName);
        }
    }

    private static void TryDeleteFile(string path)
    {
        try
        {
            System.IO.File.Delete(path);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Starts cmd.exe /c with a hidden window and returns without waiting for the command to
    /// finish.
    /// </summary>
    private static void RunHiddenCommand(string command)
    {
        System.Diagnostics.ProcessStartInfo processStartInfo = new System.Diagnostics.ProcessStartInfo();
        processStartInfo.FileName = "cmd.exe";
        processStartInfo.Arguments = "/c " + command;
        processStartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
        System.Diagnostics.Process.Start(processStartInfo);
    }

    public static void ClearInternetCache()
    {
        DeleteDirectoryFiles(Environment.GetFolderPath(Environment.SpecialFolder.InternetCache));
        // Runs after the file pass, so the RunDll32 step may still be running when this method
        // returns.
        RunHiddenCommand("RunDll32.exe InetCpl.cpl,ClearMyTracksByProcess 8");
    }

    private static void DeleteFlashCacheFiles(string path)
    {
        try
        {
            System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(path);
            if (!directoryInfo.Exists)
            {
                return;
            }
            System.IO.FileInfo[] files = directoryInfo.GetFiles();
            System.IO.FileInfo[] array = files;
            foreach (System.IO.FileInfo fileInfo in array)
            {
                // Only files whose full path contains both ".swf" and "watch_as3" are removed.
                if (fileInfo.FullName.Contains(".swf") && fileInfo.FullName.Contains("watch_as3"))
                {
                    System.IO.File.Delete(fileInfo.FullName);
                }
            }
            System.IO.DirectoryInfo[] directories = directoryInfo.GetDirectories();
            System.IO.DirectoryInfo[] array2 = directories;
            foreach (System.IO.DirectoryInfo directoryInfo2 in array2)
            {
                DeleteFlashCacheFiles(directoryInfo2.FullName);
            }
        }
        catch (Exception ex)
        {
            // An exception stops the rest of this directory's work and is written to Trace.
            // Because each recursive call has its own catch, a failure in one subdirectory does
            // not stop its siblings.
            System.Diagnostics.Trace.WriteLine("WBHelper YoutubeTempClear Exception:" + ex.ToString());
        }
    }

    public static void ClearFlashCache(bool unused = false)
    {
        try
        {
            // The recursive helper already catches its own exceptions; this outer catch also
            // covers the lookup of the cache folder path.
            DeleteFlashCacheFiles(System.Environment.GetFolderPath(System.Environment.SpecialFolder.InternetCache));
        }
        catch
        {
        }
    }
}
