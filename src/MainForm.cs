/*
 * Shows the connection log and tests the connection once a minute. OnLoad fills the box from the
 * log file, loads the sites, hooks each site's PingFinished, starts the first round at once and
 * then starts the timer. A round pings random sites. PingFinished is marshalled to the UI thread,
 * where OnSiteTested either pings another site or ends the round and logs any change of state.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace NetConnectTest
{
public class MainForm : Form
{
    /// <summary>
    /// Time between two connection tests.
    /// </summary>
    private const int TestIntervalMs = 60000;

    private LogTextBox m_txtLog;
    private FlowLayoutPanel m_pnlButtons;
    private Button m_btnClearLog;
    private CheckBox m_chkStartWithWindows;
    private Timer m_tmrTest;
    private TestCollection m_Tests = new TestCollection();
    /// <summary>
    /// Set while a round's pings are out, so a timer tick during a round is skipped instead of
    /// starting a second round.
    /// </summary>
    private bool m_blnTestRunning;
    /// <summary>
    /// Null until the first round ends, so the first result is always logged.
    /// </summary>
    private LogFile.ELogFileEntry? m_eLastState;

    public MainForm()
    {
        InitializeComponent();
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        Collection colEntries = null;
        Program.LogFile.ReadLogFile(ref colEntries);
        foreach (LogEntry oEntry in colEntries)
        {
            m_txtLog.AppendText(oEntry + Environment.NewLine);
        }

        m_Tests.LoadSites();
        foreach (TestSite oSite in m_Tests.All)
        {
            oSite.PingFinished += site_PingFinished;
        }
        // Runs the first round now rather than one interval after load.
        StartTestRound();
        m_tmrTest.Start();
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
        m_tmrTest.Stop();
        base.OnFormClosed(e);
    }

    private void btnClearLog_Click(object sender, EventArgs e)
    {
        Program.LogFile.EraseLogFile();
        m_txtLog.Clear();
    }

    private void chkStartWithWindows_CheckedChanged(object sender, EventArgs e)
    {
        Options.StartWithWindows = m_chkStartWithWindows.Checked;
        StartWithWindows.SetStateFromOptions();
        Options.Save();
    }

    private void StartTestRound()
    {
        if (m_blnTestRunning)
        {
            return;
        }
        // The true argument starts a fresh pick so every site can be chosen again. A null site
        // leaves no round running.
        TestSite oSite = m_Tests.GetRandomSite(true);
        if (oSite != null)
        {
            m_blnTestRunning = true;
            oSite.BeginConnectionTest();
        }
    }

    /// <summary>
    /// Runs on the ping thread; the result is handled on the UI thread.
    /// </summary>
    private void site_PingFinished(string strResult, bool blnResult)
    {
        // A ping may still finish after the window has closed.
        if (IsHandleCreated)
        {
            BeginInvoke(new MethodInvoker(OnSiteTested));
        }
    }

    private void OnSiteTested()
    {
        switch (m_Tests.Result)
        {
            case TestResults.PartialFailure:
                // A partial failure tries one more site from the same pick before a verdict is
                // reached.
                m_Tests.GetRandomSite().BeginConnectionTest();
                break;
            case TestResults.Pass:
                EndTestRound(LogFile.ELogFileEntry.Detect);
                break;
            case TestResults.Fail:
                EndTestRound(LogFile.ELogFileEntry.NonDetect);
                break;
        }
    }

    /// <summary>
    /// Logs the round's state only when it differs from the last round's.
    /// </summary>
    private void EndTestRound(LogFile.ELogFileEntry eState)
    {
        m_blnTestRunning = false;
        // Example: Detect, Detect, NonDetect logs two lines, because the second Detect equals
        // m_eLastState.
        if (m_eLastState != eState)
        {
            m_eLastState = eState;
            m_txtLog.AppendText(Program.LogFile.AddEntry(eState) + Environment.NewLine);
        }
    }

    private void InitializeComponent()
    {
        m_txtLog = new LogTextBox();
        m_txtLog.Multiline = true;
        m_txtLog.ReadOnly = true;
        m_txtLog.ScrollBars = ScrollBars.Vertical;
        m_txtLog.Dock = DockStyle.Fill;

        m_btnClearLog = new Button();
        m_btnClearLog.Text = "Clear log";
        m_btnClearLog.Click += btnClearLog_Click;

        m_chkStartWithWindows = new CheckBox();
        m_chkStartWithWindows.Text = "Start with Windows";
        m_chkStartWithWindows.AutoSize = true;
        m_chkStartWithWindows.Checked = Options.StartWithWindows;
        m_chkStartWithWindows.CheckedChanged += chkStartWithWindows_CheckedChanged;

        m_pnlButtons = new FlowLayoutPanel();
        m_pnlButtons.AutoSize = true;
        m_pnlButtons.Dock = DockStyle.Bottom;
        m_pnlButtons.Controls.Add(m_btnClearLog);
        m_pnlButtons.Controls.Add(m_chkStartWithWindows);

        m_tmrTest = new Timer();
        m_tmrTest.Interval = TestIntervalMs;
        m_tmrTest.Tick += delegate { StartTestRound(); };

        this.Text = new AssemblyInfoHelper().Title;
        this.ClientSize = new System.Drawing.Size(480, 320);
        this.Controls.Add(m_txtLog);
        this.Controls.Add(m_pnlButtons);
    }
}

}
