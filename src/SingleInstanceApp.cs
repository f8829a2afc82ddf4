/*
 * Keeps one copy of the program running per executable path. A named mutex built from the entry
 * assembly's full path tells a new launch whether it is the first. If it is not, the caller can
 * bring the earlier copy's window to the front. Finding that window has two stages: EnumWindows
 * first fills a shared process-id-to-handle map with top-level windows whose caption matches,
 * ignoring case. Then processes with the same file name are checked for a module at the same path
 * and looked up in that map.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using mcs;

namespace NetConnectTest
{
    public class SingleInstanceApp
    {
        static Mutex singleInstanceMutex;
        static string singleInstanceMutexName;
        static string topLevelWindowCaptionLower;
        static Dictionary<uint, IntPtr> pidsToWindowHandles = new Dictionary<uint, IntPtr>();

        public static bool AcquireSingleInstanceMutex()
        {
            // Backslashes are swapped out because a mutex name treats backslash as a namespace
            // separator, and lowercasing makes differently cased paths share one name; for example
            // C:\Tools\App.exe becomes c:~tools~app.exe.
            singleInstanceMutexName = ExecutableFullPath.Replace('\\', '~').ToLower();
            bool createdNew;
            // createdNew is false when another process already created this name, which is what
            // marks this launch as a second copy.
            singleInstanceMutex = new Mutex(true, singleInstanceMutexName, out createdNew);
            return createdNew;
        }

        public static void ReleaseSingleInstanceMutex()
        {
            if (singleInstanceMutex != null)
            {
                singleInstanceMutex.ReleaseMutex();
                singleInstanceMutex.Dispose();
                singleInstanceMutex = null;
            }
        }

        public static string ExecutableFullPath
        {
            get { return System.Reflection.Assembly.GetEntryAssembly().Location; }
        }

        public static bool TryShowPreviousInstance(string topLevelWindowCaption)
        {
            IntPtr hwnd = GetPreviousInstanceTopLevelWindow(topLevelWindowCaption);
            if (hwnd != IntPtr.Zero)
                Windows.ForceForeground(hwnd);

            return hwnd != IntPtr.Zero;
        }

        public static IntPtr GetPreviousInstanceTopLevelWindow(string topLevelWindowCaption)
        {
            IntPtr hwndPrevInstance = IntPtr.Zero;

            topLevelWindowCaptionLower = topLevelWindowCaption.ToLower();
            // Cleared so that handles from an earlier lookup cannot be returned for processes that
            // have since exited.
            pidsToWindowHandles.Clear();
            WinApi.EnumWindows(new WinApi.EnumWindowsDelegate(enumWindowsToFindPrevInstanceCallback),
                IntPtr.Zero);

            // For each process with our same name, see if it's execuatble is our same
            // executable. Executables are identified using their full path.
            foreach (Process p in Process.GetProcessesByName(Path.GetFileNameWithoutExtension
                (SingleInstanceApp.ExecutableFullPath)))
            {
                // Reading another process's module list can throw, and the empty catch simply
                // skips that process.
                try
                {
                    string pathWePassed = SingleInstanceApp.ExecutableFullPath.ToLower();

                    foreach (ProcessModule m in p.Modules)
                    {
                        if (m.FileName.ToLower() == pathWePassed
                            && pidsToWindowHandles.TryGetValue((uint)p.Id, out hwndPrevInstance))
                            break;
                    }

                    if (hwndPrevInstance != IntPtr.Zero)
                        break;
                }
                catch { }
            }

            return hwndPrevInstance;
        }

        private static bool enumWindowsToFindPrevInstanceCallback(IntPtr hwnd, int lParam)
        {
            // Captions are read into a fixed buffer, so a caption longer than it is cut short and
            // will not compare equal.
            int maxChars = 200;
            StringBuilder sb = new StringBuilder(maxChars);
            WinApi.GetWindowText(hwnd, sb, maxChars - 1);

            if (sb.ToString().ToLower() == topLevelWindowCaptionLower)
            {
                uint pid;
                WinApi.GetWindowThreadProcessId(hwnd, out pid);
                // Only the first matching window found for each process is kept.
                if (!pidsToWindowHandles.ContainsKey(pid))
                    pidsToWindowHandles.Add(pid, hwnd);
            }

            // Returning true lets enumeration continue through every top-level window.
            return true;
        }
    }
}
