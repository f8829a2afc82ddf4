using System;
using System.Windows.Forms;

namespace NetConnectTest
{
public class MainForm : Form
{
    private LogTextBox m_txtLog;

    public MainForm()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        m_txtLog = new LogTextBox();
        m_txtLog.Multiline = true;
        m_txtLog.ReadOnly = true;
        m_txtLog.ScrollBars = ScrollBars.Vertical;
        m_txtLog.Dock = DockStyle.Fill;

        this.Text = new AssemblyInfoHelper().Title;
        this.ClientSize = new System.Drawing.Size(480, 320);
        this.Controls.Add(m_txtLog);
    }
}

}
