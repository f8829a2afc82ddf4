/*
 * Starts the application only when it acquires the single-instance mutex; otherwise it asks the
 * running instance, found by assembly title, to show itself and exits. The first instance loads
 * options, applies the start-with-Windows setting and logs the start. It then runs the main form
 * until it closes, logs the end and releases the mutex.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

namespace NetConnectTest
{
class Program
{
    static public LogFile LogFile = new LogFile();

    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main(String[] args)
    {
        Application.SetCompatibleTextRenderingDefault(false);
        if (!SingleInstanceApp.AcquireSingleInstanceMutex())
        {
            SingleInstanceApp.TryShowPreviousInstance(new AssemblyInfoHelper().Title);
        }
        else
        {
            Options.Load();
            StartWithWindows.Set(Options.StartWithWindows);
            LogFile.AddEntry(LogFile.ELogFileEntry.AppStarted);
            Application.Run(new MainForm());
            LogFile.AddEntry(LogFile.ELogFileEntry.AppEnded);
            SingleInstanceApp.ReleaseSingleInstanceMutex();
        }
    }

    /// <summary>
    /// Lower-cases both paths and, if requested, replaces a .lnk path with its shortcut target. It
    /// then compares them either by full-path equivalence or by exact string match.
    /// </summary>
    public static bool IsExecutableAssemblyPath(String path, bool includeEquivalents, bool resolveShortcuts) {
        if (path == null || path.Length == 0) {
            return false;
        }
        String lowPath = path.ToLower();
        String lowExePath = ExecutableFullPath.ToLower();
        String realpath = lowPath;

        // Resolve is called with its default timeout, so this waits until the shortcut has been
        // read.
        if (resolveShortcuts && lowPath.EndsWith(".lnk")) {
            PathUtils.ResolveShortcutInfo info = PathUtils.Resolve(lowPath);
            realpath = info.TargetPath.ToLower();
        }
        if (includeEquivalents) {
            return PathUtils.IsEquivalent(realpath, lowExePath);
        } else {
            return (realpath == lowExePath);
        }
    }

    public static string ExecutableFullPath {
        get {
            return Assembly.GetEntryAssembly().Location;
        }
    }

    public static string ExecutableDirectory {
        get {
            return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
        }
    }
}

}
