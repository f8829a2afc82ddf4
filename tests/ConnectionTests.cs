/*
 * Tests the connection-testing path: sites loaded from the sites file, random picking, how the
 * collection's result follows the picked sites, a ping failure, and a full MainForm round against
 * the loopback host. LoadSites overwrites the shared sites file before loading, so each test sees
 * only its own hosts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace NetConnectTest.Tests
{
public class ConnectionTests
{
    private static TestCollection LoadSites(params string[] hostNames)
    {
        File.WriteAllLines(TestCollection.TestSitesFullPath, hostNames);
        TestCollection tests = new TestCollection();
        tests.LoadSites();
        return tests;
    }

    [Fact]
    public void MainFormLogsADetectedConnection()
    {
        LoadSites("127.0.0.1");
        // As Main does before it opens the window.
        Program.LogFile.AddEntry(LogFile.ELogFileEntry.AppStarted);
        MainForm frm = new MainForm();
        frm.Show();
        TextBox txtLog = frm.Controls.OfType<LogTextBox>().Single();
        DateTime dtEnd = DateTime.Now.AddSeconds(10);
        // Pumps messages until something is appended after the start line or 10 s pass. The ping
        // result reaches the log only through BeginInvoke on the UI thread.
        while (txtLog.Text.EndsWith("Application started" + Environment.NewLine) && DateTime.Now < dtEnd)
        {
            Application.DoEvents();
            Thread.Sleep(20);
        }
        frm.Close();

        string sLine = File.ReadAllLines(LogFile.LogPathFile).Last();
        Assert.EndsWith("\tConnection detected", sLine);
        Assert.Contains(sLine, txtLog.Text);
    }

    [Fact]
    public void GetRandomSiteGivesEachHostOnceUntilReset()
    {
        // The empty line is expected to be skipped, so only three hosts are picked.
        TestCollection tests = LoadSites("a.invalid", "", "b.invalid", "c.invalid");

        HashSet<string> picked = new HashSet<string>();
        for (int i = 0; i < 3; i++)
        {
            Assert.True(picked.Add(tests.GetRandomSite().HostName));
        }
        Assert.Equal(new[] { "a.invalid", "b.invalid", "c.invalid" }, picked.OrderBy(s => s));
        // After all three hosts are picked, the call gives null until a call with true starts
        // over.
        Assert.Null(tests.GetRandomSite());
        Assert.NotNull(tests.GetRandomSite(true));
    }

    [Fact]
    public void ResultFollowsTheLastPickedSite()
    {
        TestCollection tests = LoadSites("a.invalid", "b.invalid");
        Assert.Equal(TestResults.Undetermined, tests.Result);

        TestSite first = tests.GetRandomSite();
        first.Result = TestResults.Fail;
        // One failed site within a round gives PartialFailure, not yet Fail.
        Assert.Equal(TestResults.PartialFailure, tests.Result);
        first.Result = TestResults.Pass;
        Assert.Equal(TestResults.Pass, tests.Result);

        tests.GetRandomSite().Result = TestResults.Fail;
        Assert.Equal(TestResults.Fail, tests.Result);
    }

    [Fact]
    public void PingerReportsAFailureForAHostThatDoesNotResolve()
    {
        int calls = 0;
        bool success = true;
        Pinger pinger = new Pinger(new TestSite("no-such-host.invalid"));
        pinger.PingFinished += delegate(string result, bool blnSuccess) { calls++; success = blnSuccess; };

        // The assertions rely on the event having fired before PingHost returns.
        pinger.PingHost(null);

        Assert.Equal(1, calls);
        Assert.False(success);
    }
}

}
