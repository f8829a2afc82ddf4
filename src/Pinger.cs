/*
 * Sends one ping to a TestSite's host using that site's timeout and reports the outcome through
 * PingFinished. The handler runs from the finally block, so it fires on success, failure or
 * exception. It receives the reply status text and a success flag, or an empty string and false
 * when no reply was produced.
 */
using System;
using System.Net.NetworkInformation;

namespace NetConnectTest
{


public class Pinger
{
    public delegate void PingFinishedEventHandler(string result, bool success);

    public event PingFinishedEventHandler PingFinished;

    private TestSite testSite;

    public Pinger(TestSite testSite)
    {
        this.testSite = testSite;
    }

    public void PingHost(object param)
    {
        System.Diagnostics.Debug.Assert(testSite != null);

        PingReply nPingResult = null;
        try
        {
            using (var nPinger = new Ping())
            {
                nPingResult = nPinger.Send(testSite.HostName, testSite.Timeout);
            }
        }
        catch (Exception ex)
        {
        }
        finally
        {
            if (PingFinished != null)
            {
                string result = nPingResult != null ? nPingResult.Status.ToString() : "";
                bool success = nPingResult != null ? nPingResult.Status == IPStatus.Success : false;
                PingFinished(result, success);
            }
        }
    }
}

}
