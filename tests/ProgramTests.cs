using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// The tests share the log, sites and options files beside the test host.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NetConnectTest.Tests
{
public class ProgramTests
{
    /// <summary>
    /// Runs Main as mono does when it starts the exe (which also makes it the entry assembly),
    /// closes the window once it shows and returns its caption.
    /// </summary>
    internal static string RunMain()
    {
        string sCaption = null;
        Timer tmrClose = new Timer();
        tmrClose.Interval = 500;
        tmrClose.Tick += delegate
        {
            tmrClose.Stop();
            sCaption = Application.OpenForms[0].Text;
            Application.OpenForms[0].Close();
        };
        tmrClose.Start();
        AppDomain.CurrentDomain.ExecuteAssembly(typeof(Program).Assembly.Location);
        return sCaption;
    }

    [Fact]
    public void MainShowsTheWindowAndLogsStartAndEnd()
    {
        Program.LogFile.EraseLogFile();

        Assert.Equal("NetConnectTest", RunMain());

        string[] lines = File.ReadAllLines(LogFile.LogPathFile);
        Assert.EndsWith("\tApplication started", lines.First());
        Assert.EndsWith("\tApplication ended", lines.Last());
    }
}

}
