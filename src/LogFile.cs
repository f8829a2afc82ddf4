/*
 * Keeps a text log beside the executable, one line per event: a timestamp in DateFormat, a tab,
 * then a readable event label. AddEntry appends one line per call, opening and closing the file
 * each time. ReadLogFile reads every line back into a Collection of LogEntry objects by splitting
 * off the date, time and label and matching the label against FormatLogEntryTypeAsStr. Detection
 * labels come from modMain.FormatConnectionStateAsString, so writing and reading agree only while
 * both sides format through it.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace NetConnectTest
{


public class LogFile
{

    /// <summary>
    /// local log file
    /// </summary>
    public static readonly string LogPathFile = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), Path.GetFileNameWithoutExtension(Application.ExecutablePath) + "_Log.txt");

    /// <summary>
    /// The single space between date and time, with none inside either part, is what lets
    /// ReadLogFile split them apart; MMM is the culture's abbreviated month name, so
    /// Convert.ToDateTime must read it back under the same culture.
    /// </summary>
    public const string DateFormat = "yyyy-MMM-dd HH:mm:ss";

    private bool mblnInitAlreadyCalled;

    public LogFile()
    {//default constructor
    }

    public enum ELogFileEntry
    {
        Detect = 0,
        NonDetect = 1,
        ServiceStarted = 2,
        ServiceStopped = 3,
        AppStarted = 4,
        AppEnded = 5,
    }

    /// <summary>
    /// Prettify log file entries for humans.
    /// </summary>
    public string FormatLogEntryTypeAsStr(ELogFileEntry eType)
    {
        switch (eType)
        {
            case ELogFileEntry.Detect:
                return modMain.FormatConnectionStateAsString(modMain.EConnectionState.ConnectionDetected);
            case ELogFileEntry.NonDetect:
                return modMain.FormatConnectionStateAsString(modMain.EConnectionState.ConnectionNotDetected);
            case ELogFileEntry.AppStarted:
                return "Application started";
            case ELogFileEntry.AppEnded:
                return "Application ended";
            case ELogFileEntry.ServiceStarted:
                return "Service started";
            case ELogFileEntry.ServiceStopped:
                return "Service stopped";
            default:
                return "";
        }
    }
    /// <summary>
    /// Wipe all previous log entries.
    /// </summary>
    public void EraseLogFile()
    {
        // File.Delete does nothing when the file is already absent; the next AddEntry creates a
        // fresh file.
        File.Delete(LogPathFile);
    }

    /// <summary>
    /// Save a logfile entry.
    /// </summary>
    public string AddEntry(ELogFileEntry eEntry)
    {
        StreamWriter oWriter = null;
        string sLogEntry = "";

        try
        {
            // Passing true appends, creating the file if it does not exist.
            oWriter = new StreamWriter(LogPathFile, true);
            switch (eEntry)
            {
                case ELogFileEntry.AppStarted:
                case ELogFileEntry.AppEnded:
                case ELogFileEntry.ServiceStarted:
                case ELogFileEntry.ServiceStopped:
                    // Process events take their label from FormatLogEntryTypeAsStr; the detection
                    // cases below build the same strings directly from the connection state.
                    sLogEntry = DateTime.Now.ToString(DateFormat) + "\t" + FormatLogEntryTypeAsStr(eEntry);
                    break;
                case ELogFileEntry.Detect:
                    sLogEntry = DateTime.Now.ToString(DateFormat) + "\t" + modMain.FormatConnectionStateAsString(modMain.EConnectionState.ConnectionDetected);
                    break;
                case ELogFileEntry.NonDetect:
                    sLogEntry = DateTime.Now.ToString(DateFormat) + "\t" + modMain.FormatConnectionStateAsString(modMain.EConnectionState.ConnectionNotDetected);
                    break;
            }
            oWriter.WriteLine(sLogEntry);
            oWriter.Close();
        }
        catch (Exception ex)
        {
            System.Diagnostics.Debug.WriteLine(ex.Message);
        }

        // Returns the formatted line even if writing it failed, and an empty string if the file
        // could not be opened, since only a debug message records the error.
        return sLogEntry;
    }

    /// <summary>
    /// Read the log file.
    /// </summary>
    public void ReadLogFile(ref Collection colEntries)
    {
        LogEntry Entry = null;
        int FileNumber = FileSystem.FreeFile();
        // Runs before the try block, so a missing or locked log file throws to the caller before
        // colEntries is replaced.
        FileSystem.FileOpen(FileNumber, LogPathFile, OpenMode.Input, OpenAccess.Read, OpenShare.LockRead);

        // The caller's collection is replaced by a new one, not appended to.
        colEntries = new Collection();

        string DateStr = "";
        string TimeStr = "";
        string EventStr = "";

        // When a label matches none of the branches below, the entry keeps the type of the
        // previous line, or Detect on the first line.
        LogFile.ELogFileEntry EventType = LogFile.ELogFileEntry.Detect;

        try
        {
            while (!FileSystem.EOF(FileNumber))
            {
                // Each line is split at its first space and tab into date, time and event, as AddEntry
                // writes it.
                string[] Fields = FileSystem.LineInput(FileNumber).Split(new char[] { ' ', '\t' }, 3);
                // Limiting the split to three parts keeps spaces inside labels such as
                // "Application started" in the last field; a line with fewer than three parts
                // makes this indexing throw, and the finally block still closes the file.
                DateStr = Fields[0];
                TimeStr = Fields[1];
                EventStr = Fields[2];

                if (EventStr == FormatLogEntryTypeAsStr(LogFile.ELogFileEntry.Detect))
                {
                    EventType = LogFile.ELogFileEntry.Detect;
                }
                else if (EventStr == FormatLogEntryTypeAsStr(LogFile.ELogFileEntry.NonDetect))
                {
                    EventType = LogFile.ELogFileEntry.NonDetect;
                }
                else if (EventStr == FormatLogEntryTypeAsStr(LogFile.ELogFileEntry.ServiceStarted))
                {
                    EventType = LogFile.ELogFileEntry.ServiceStarted;
                }
                else if (EventStr == FormatLogEntryTypeAsStr(LogFile.ELogFileEntry.ServiceStopped))
                {
                    EventType = LogFile.ELogFileEntry.ServiceStopped;
                }
                else if (EventStr == FormatLogEntryTypeAsStr(LogFile.ELogFileEntry.AppStarted))
                {
                    EventType = LogFile.ELogFileEntry.AppStarted;
                }
                else if (EventStr == FormatLogEntryTypeAsStr(LogFile.ELogFileEntry.AppEnded))
                {
                    EventType = LogFile.ELogFileEntry.AppEnded;
                }

                Entry = new LogEntry();
                // Date and time are parsed as two separate DateTime values and passed to
                // LogEntry.Init separately.
                Entry.Init(Convert.ToDateTime(DateStr), Convert.ToDateTime(TimeStr), EventType);

                // Null key and position arguments append at the end, so entries keep file order.
                colEntries.Add(Entry, null, null, null);
            }
        }
        finally
        {
            FileSystem.FileClose(FileNumber);
        }
    }

}

}
