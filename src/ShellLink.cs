using System;

namespace NetConnectTest
{
/// <summary>
/// Writes a .lnk shortcut through the shell link COM object.
/// </summary>
public class ShellLink
{
    public string Target;
    public string WorkingDirectory;
    public string ShortCutFile;

    public void Save()
    {
        NativeMethods.ShellLink _Link = new NativeMethods.ShellLink();
        ((NativeMethods.IShellLink)_Link).SetPath(Target);
        ((NativeMethods.IShellLink)_Link).SetWorkingDirectory(WorkingDirectory);
        ((NativeMethods.IPersistFile)_Link).Save(ShortCutFile, true);
    }
}

}
