/*
 * Checks that entries written by AddEntry read back through ReadLogFile as equal strings in the
 * same order. Also checks that EraseLogFile deletes the file and may be called when the file is
 * already gone.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.VisualBasic;
using Xunit;

namespace NetConnectTest.Tests
{
public class LogFileTests
{
    [Fact]
    public void ReadLogFileGivesBackWhatAddEntryWrote()
    {
        // Starts from an empty log so only the two new entries are read back.
        Program.LogFile.EraseLogFile();
        string sStarted = Program.LogFile.AddEntry(LogFile.ELogFileEntry.AppStarted);
        string sNotDetected = Program.LogFile.AddEntry(LogFile.ELogFileEntry.NonDetect);

        Collection colEntries = null;
        Program.LogFile.ReadLogFile(ref colEntries);

        Assert.Equal(new[] { sStarted, sNotDetected }, colEntries.Cast<LogEntry>().Select(entry => entry.ToString()));
        Assert.EndsWith("\tApplication started", sStarted);
        Assert.EndsWith("\tConnection not detected", sNotDetected);
    }

    [Fact]
    public void EraseLogFileRemovesTheFileAndToleratesItsAbsence()
    {
        Program.LogFile.AddEntry(LogFile.ELogFileEntry.Detect);

        Program.LogFile.EraseLogFile();
        Program.LogFile.EraseLogFile();

        Assert.False(File.Exists(LogFile.LogPathFile));
    }
}

}
