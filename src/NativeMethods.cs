/*
 * Declares the COM interop for the shell link object: the coclass, its IShellLinkW interface,
 * IPersistFile, and the find-data struct that GetPath fills. A caller creates a ShellLink, casts
 * it to IShellLink to set the path and working directory, then casts it to IPersistFile to save it
 * as a .lnk. Each cast runs QueryInterface on the COM object.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace NetConnectTest
{
/// <summary>
/// The shell link COM object that writes and reads .lnk shortcuts.
/// </summary>
internal static class NativeMethods
{
    /// <summary>
    /// MAX_PATH sizes the inline buffer of cFileName. STGM_READ is a read-only mode to pass to
    /// IPersistFile.Load.
    /// </summary>
    public const int MAX_PATH = 260;
    public const int STGM_READ = 0;

    /// <summary>
    /// The sequential Unicode layout matches the native WIN32_FIND_DATAW, so the two inline strings
    /// take 260 and 14 UTF-16 chars.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct WIN32_FIND_DATA
    {
        public uint dwFileAttributes;
        public System.Runtime.InteropServices.ComTypes.FILETIME ftCreationTime;
        public System.Runtime.InteropServices.ComTypes.FILETIME ftLastAccessTime;
        public System.Runtime.InteropServices.ComTypes.FILETIME ftLastWriteTime;
        public uint nFileSizeHigh;
        public uint nFileSizeLow;
        public uint dwReserved0;
        public uint dwReserved1;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
        public string cFileName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
        public string cAlternateFileName;
    }

    /// <summary>
    /// An empty class whose CLSID makes new create the system shell link object.
    /// </summary>
    [ComImport, Guid("00021401-0000-0000-C000-000000000046")]
    public class ShellLink
    {
    }

    /// <summary>
    /// IShellLinkW; every slot in vtable order.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000214F9-0000-0000-C000-000000000046")]
    public interface IShellLink
    {
        /// <summary>
        /// With InterfaceIsIUnknown, the methods map to vtable slots by declaration order after the
        /// three IUnknown slots, so none may be removed or reordered even if unused. Each cch is
        /// the StringBuilder capacity in chars.
        /// </summary>
        void GetPath([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszFile, int cch, out WIN32_FIND_DATA pfd, int fFlags);
        void GetIDList(out IntPtr ppidl);
        void SetIDList(IntPtr pidl);
        void GetDescription([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszName, int cch);
        void SetDescription([MarshalAs(UnmanagedType.LPWStr)] string pszName);
        void GetWorkingDirectory([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszDir, int cch);
        void SetWorkingDirectory([MarshalAs(UnmanagedType.LPWStr)] string pszDir);
        void GetArguments([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszArgs, int cch);
        void SetArguments([MarshalAs(UnmanagedType.LPWStr)] string pszArgs);
        void GetHotkey(out short pwHotkey);
        void SetHotkey(short wHotkey);
        void GetShowCmd(out int piShowCmd);
        void SetShowCmd(int iShowCmd);
        void GetIconLocation([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszIconPath, int cch, out int piIcon);
        void SetIconLocation([MarshalAs(UnmanagedType.LPWStr)] string pszIconPath, int iIcon);
        void SetRelativePath([MarshalAs(UnmanagedType.LPWStr)] string pszPathRel, int dwReserved);
        void Resolve(IntPtr hwnd, int fFlags);
        void SetPath([MarshalAs(UnmanagedType.LPWStr)] string pszFile);
    }

    /// <summary>
    /// IPersistFile, with the GetClassID slot of IPersist first.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0000010b-0000-0000-C000-000000000046")]
    public interface IPersistFile
    {
        /// <summary>
        /// IsDirty keeps PreserveSig because it returns S_FALSE to mean clean, which a thrown or
        /// ignored HRESULT would hide. The other methods throw on a failing HRESULT.
        /// </summary>
        void GetClassID(out Guid pClassID);
        [PreserveSig]
        int IsDirty();
        void Load([MarshalAs(UnmanagedType.LPWStr)] string pszFileName, int dwMode);
        void Save([MarshalAs(UnmanagedType.LPWStr)] string pszFileName, [MarshalAs(UnmanagedType.Bool)] bool fRemember);
        void SaveCompleted([MarshalAs(UnmanagedType.LPWStr)] string pszFileName);
        void GetCurFile([MarshalAs(UnmanagedType.LPWStr)] out string ppszFileName);
    }
}

}
