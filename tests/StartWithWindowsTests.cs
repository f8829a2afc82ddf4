/*
 * Checks the startup shortcut. Setting the option writes a .lnk to the program in the user's
 * startup folder, clearing it removes only that shortcut, and the exe path comparison ignores
 * case.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace NetConnectTest.Tests
{
public class StartWithWindowsTests
{
    public StartWithWindowsTests()
    {
        // Program.ExecutableFullPath needs the entry assembly that mono sets when it starts the exe.
        if (Assembly.GetEntryAssembly() == null)
        {
            // Running Main once sets the entry assembly for the rest of the test run.
            ProgramTests.RunMain();
        }
        // Mono's autostart folder lies under XDG_CONFIG_HOME: keeps the tests out of the user's own.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "NetConnectTest.Tests"));
    }

    [Fact]
    public void SetAddsAndRemovesTheShortcutAndLeavesOtherFiles()
    {
        string sFolder = Windows.GetStartupFolder(false);
        string sShortcut = Path.Combine(sFolder, "NetConnectTest.lnk");
        string sForeign = Path.Combine(sFolder, "Other.lnk");
        // A shortcut of another program, which must survive Set(false).
        File.WriteAllText(sForeign, "/usr/bin/other\n");

        StartWithWindows.Set(true);
        Assert.True(StartWithWindows.Query(false));
        // The shortcut must resolve to the running exe.
        Assert.Equal(Program.ExecutableFullPath, PathUtils.Resolve(sShortcut).TargetPath);
        Assert.True(Program.IsExecutableAssemblyPath(sShortcut, false, true));

        StartWithWindows.Set(false);
        Assert.False(StartWithWindows.Query(false));
        Assert.False(File.Exists(sShortcut));
        Assert.True(File.Exists(sForeign));
    }

    [Fact]
    public void IsExecutableAssemblyPathMatchesOnlyTheExeWhateverItsCase()
    {
        // An empty path and the test assembly's own path must both be rejected.
        Assert.False(Program.IsExecutableAssemblyPath("", true, true));
        Assert.False(Program.IsExecutableAssemblyPath(typeof(StartWithWindowsTests).Assembly.Location, true, true));
        Assert.True(Program.IsExecutableAssemblyPath(Program.ExecutableFullPath.ToUpper(), true, true));
    }
}

}
