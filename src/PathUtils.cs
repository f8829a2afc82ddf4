/*
 * Compares directory paths and reads Windows shortcut files. Resolve loads the shortcut through
 * shell COM interfaces on a separate thread, which fills a ResolveShortcutInfo that is also handed
 * back to the caller. The caller waits for that thread either for the given time or until it ends.
 * Any failure inside the thread leaves the remaining fields at their defaults.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace NetConnectTest
{
public class PathUtils
{
    public class ResolveShortcutInfo
    {
        public String ShortcutPath;
        public String TargetPath;
        public String DisplayName;
        public String Description;
        public Int32 ShowCmd;
    }

    public static Boolean IsEquivalent(String path1, String path2)
    {
        try
        {
            System.IO.DirectoryInfo _TargetSlash = new System.IO.DirectoryInfo(path1);
            System.IO.DirectoryInfo _AssemblySlash = new System.IO.DirectoryInfo(path2);
            // Both paths are expanded to full form and trailing backslashes are removed before a
            // case-insensitive compare, so "C:\Dir\" and "c:\dir" count as equivalent.
            return (String.Compare(_TargetSlash.FullName.TrimEnd('\\'), _AssemblySlash.FullName.TrimEnd('\\'), StringComparison.InvariantCultureIgnoreCase) == 0);
        }
        catch (Exception ex)
        {
            // Path strings that cannot be parsed give false instead of throwing.
            return false;
        }
    }

    public static ResolveShortcutInfo Resolve(String shortcutFile, Int32 timeoutMs = -1)
    {
            // TargetPath starts empty so callers always get a string even if loading fails; the
            // other string fields stay null.
            ResolveShortcutInfo retVal = new ResolveShortcutInfo();
            retVal.ShortcutPath = shortcutFile;
            retVal.TargetPath = "";

            Thread t = new Thread(delegate(object data)
            {
                ResolveShortcutInfo _Info = data as ResolveShortcutInfo;

                Debug.Assert(_Info != null);

            try
            {
                NativeMethods.ShellLink _Link = new NativeMethods.ShellLink();
                ((NativeMethods.IPersistFile)_Link).Load(shortcutFile, NativeMethods.STGM_READ);

                System.Text.StringBuilder _SB = new System.Text.StringBuilder(NativeMethods.MAX_PATH);
                NativeMethods.WIN32_FIND_DATA _Win32FindData = new NativeMethods.WIN32_FIND_DATA();
                ((NativeMethods.IShellLink)_Link).GetPath(_SB, _SB.Capacity, out _Win32FindData, 0);
                _Info.TargetPath = _SB.ToString();

                mcs.WinApi.SHFILEINFO _SHFileInfo = new mcs.WinApi.SHFILEINFO();
                UInt32 _SHFInfoSize = (uint)Marshal.SizeOf(typeof(mcs.WinApi.SHFILEINFO));
                IntPtr _PIDL;
                ((NativeMethods.IShellLink)_Link).GetIDList(out _PIDL);
                mcs.WinApi.SHGetFileInfo(_PIDL, 0, ref _SHFileInfo, _SHFInfoSize, mcs.WinApi.SHGFI_PIDL | mcs.WinApi.SHGFI_DISPLAYNAME);
                // The ID list is allocated by the shell and is freed here once the display name
                // has been read from it.
                Marshal.FreeCoTaskMem(_PIDL);
                _Info.DisplayName = _SHFileInfo.szDisplayName;

                _SB = new System.Text.StringBuilder(NativeMethods.MAX_PATH);
                ((NativeMethods.IShellLink)_Link).GetDescription(_SB, _SB.Capacity);
                _Info.Description = _SB.ToString();

                ((NativeMethods.IShellLink)_Link).GetShowCmd(out _Info.ShowCmd);
            }
            catch (Exception ex)
            {
            }
        });
        // retVal is passed as the thread argument, so the thread fills the same object this method
        // returns.
        t.Start(retVal);

        // -1 waits for the thread to finish; any other value returns after timeoutMs at most,
        // possibly with a partly filled object that the thread may still be writing to.
        if (timeoutMs == -1)
            t.Join();
        else
            t.Join(timeoutMs);

        return retVal;
    }
}

}
