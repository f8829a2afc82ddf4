/*
 * Represents one host to ping, with a timeout in milliseconds that defaults to 1000.
 * BeginConnectionTest starts a thread named "Ping" that runs a Pinger for this site, and returns
 * at once. When the ping finishes, Result is set to Pass or Fail. PingFinished is then raised on
 * that ping thread, not on the caller's thread.
 */
using System;
using Microsoft.VisualBasic;
using System.Threading;
using System.Net.NetworkInformation;

namespace NetConnectTest
{


/// <summary>
/// Responsible for pinging a host.
/// </summary>
public class TestSite
{
    public TestResults result = TestResults.Undetermined;
    private int timeout = 1000;
    private string hostName;
    Thread pingThread = null;

    public delegate void PingFinishedEventHandler(string strResult, bool blnResult);
    public event PingFinishedEventHandler PingFinished;

    public TestSite(string hostName)
    {
        this.hostName = hostName;
    }

    public TestResults Result
    {
      get
      {
          return result;
      }
      set
      {
          result = value;
      }
    }

    public int Timeout
    {
        get
        {
            return this.timeout;
        }
        set
        {
            timeout = value;
        }
    }

    public string HostName
    {
        get
        {
            return hostName;
        }
        set
        {
            hostName = value;
        }
    }

    public void BeginConnectionTest()
    {
            try
            {
                Pinger oPinger = new Pinger(this);
                oPinger.PingFinished += pinger_PingFinished;

                pingThread = new Thread(oPinger.PingHost);
                pingThread.Name = "Ping";
                pingThread.Start(this);
            }
            catch (Exception ex)
            {
                // A failure to start the thread only triggers a debug assertion; Result keeps its
                // previous value and PingFinished is not raised.
                System.Diagnostics.Debug.Assert(false, ex.Message);
            }
    }

    void pinger_PingFinished(string result, bool success)
    {
        // Any outcome other than a successful reply, including an exception or no reply, counts as
        // Fail.
        if (success)
            this.result = TestResults.Pass;
        else
            this.result = TestResults.Fail;

        if (PingFinished != null)
        {
            PingFinished(result, success);
        }
    }

    public Boolean LoadFromFile(int intFileHandle)
    {
        try
        {
            // Reads the next delimited value from an already open VB file number into the host
            // name; any read error returns false.
            FileSystem.Input(intFileHandle, ref this.hostName);
            return true;
        }
        catch
        {
        }
            return false;
    }

    public override string ToString()
    {
        return hostName;
    }
}


}
