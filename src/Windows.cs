using System;
using System.IO;
using System.Runtime.InteropServices;

namespace NetConnectTest
{
public static class Windows
{
    private const int SW_RESTORE = 9;

    [DllImport("user32.dll")]
    private static extern bool IsIconic(IntPtr hWnd);
    [DllImport("user32.dll")]
    private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
    [DllImport("user32.dll")]
    private static extern bool SetForegroundWindow(IntPtr hWnd);

    /// <summary>
    /// The Startup folder of all users or of the current user.
    /// </summary>
    public static string GetStartupFolder(bool allUsers)
    {
        string sFolder = Environment.GetFolderPath(allUsers ? Environment.SpecialFolder.CommonStartup : Environment.SpecialFolder.Startup);
        if (sFolder.Length == 0)
        {
            // Mono knows no Startup folder; the desktop's autostart folder stands in for it.
            sFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "autostart");
            Directory.CreateDirectory(sFolder);
        }
        return sFolder;
    }

    /// <summary>
    /// Restores the window if it is minimised and brings it to the front.
    /// </summary>
    public static void ForceForeground(IntPtr hwnd)
    {
        if (IsIconic(hwnd))
        {
            ShowWindow(hwnd, SW_RESTORE);
        }
        SetForegroundWindow(hwnd);
    }
}

}
