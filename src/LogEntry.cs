using System;

namespace NetConnectTest
{
/// <summary>
/// One line of the log file, as ReadLogFile reads it back.
/// </summary>
public class LogEntry
{
    private DateTime m_Date;
    private DateTime m_Time;
    private LogFile.ELogFileEntry m_eType;

    public void Init(DateTime date, DateTime time, LogFile.ELogFileEntry type)
    {
        m_Date = date;
        m_Time = time;
        m_eType = type;
    }

    /// <summary>
    /// The entry as AddEntry writes it.
    /// </summary>
    public override string ToString()
    {
        return (m_Date.Date + m_Time.TimeOfDay).ToString(LogFile.DateFormat) + "\t" + Program.LogFile.FormatLogEntryTypeAsStr(m_eType);
    }
}

}
