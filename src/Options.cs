using System;
using System.IO;
using System.Windows.Forms;

namespace NetConnectTest
{
/// <summary>
/// User options, kept as "name=value" lines in a text file beside the exe.
/// </summary>
public static class Options
{
    public static readonly string OptionsFullPath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), Path.GetFileNameWithoutExtension(Application.ExecutablePath) + "_Options.txt");

    private const string StartWithWindowsName = "StartWithWindows=";

    public static bool StartWithWindows = false;

    /// <summary>
    /// Leaves the defaults when there is no options file.
    /// </summary>
    public static void Load()
    {
        if (!File.Exists(OptionsFullPath))
        {
            return;
        }
        foreach (string sLine in File.ReadAllLines(OptionsFullPath))
        {
            if (sLine.StartsWith(StartWithWindowsName))
            {
                StartWithWindows = Convert.ToBoolean(sLine.Substring(StartWithWindowsName.Length));
            }
        }
    }

    public static void Save()
    {
        File.WriteAllText(OptionsFullPath, StartWithWindowsName + StartWithWindows + Environment.NewLine);
    }
}

}
