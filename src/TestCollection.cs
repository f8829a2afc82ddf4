/*
 * Holds the host list for connection tests, split into sites not yet tried and sites already
 * drawn, with one lock guarding both. LoadSites fills the untried list from a text file beside the
 * executable, first writing a default list if that file is missing. GetRandomSite moves one random
 * untried site to the drawn list, and Reset moves them all back. Result judges a round by the last
 * site drawn and by whether untried sites remain.
 */
using System.Windows.Forms;
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.VisualBasic;

namespace NetConnectTest
{
public class TestCollection
{

    private object syncRoot = new Object();
    private List<TestSite> sites = new List<TestSite>();
    //random selected sites
    private List<TestSite> selectedSites = new List<TestSite>();
    private TestResults testResult = TestResults.Undetermined;


    #region Properties

    /// <summary>
    /// Returns a new list, untried sites first and then drawn ones in draw order, so callers can
    /// enumerate it outside the lock.
    /// </summary>
    public List<TestSite> All
    {
        get
        {
            lock (this.syncRoot)
            {
                List<TestSite> ret = new List<TestSite>();
                ret.AddRange(sites);
                ret.AddRange(selectedSites);
                return ret;
            }
        }
    }


   #endregion Properties


 #region Methods

    public TestSite GetRandomSite(bool reset = false)
    {
        lock (this.syncRoot)
        {
            TestSite ret = null;
            // Resetting before drawing makes every loaded site eligible again.
            if (reset) {
                Reset();
            }
            if (sites.Count > 0)
            {
                int maxPos = sites.Count - 1;
                int minPos = 0;
                // Reseeds the generator from the system timer on every draw.
                VBMath.Randomize();
                // Rnd is below 1 and the cast truncates, so every index is equally likely.
                int randomID = (int)((maxPos - minPos + 1) * VBMath.Rnd() + minPos);
                // Example: with four untried sites, maxPos is 3 and an Rnd of 0.6 gives 4 * 0.6 =
                // 2.4, truncated to index 2; that site then moves to the drawn list, so it cannot
                // be picked again until Reset.
                ret = sites[randomID];
                sites.Remove(ret);
                selectedSites.Add(ret);
            }
            // Null when no untried sites remain.
            return ret;
        }
    }

    public static readonly string TestSitesFullPath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), Path.GetFileNameWithoutExtension(Application.ExecutablePath) + "_TestSites.txt");

    public void CreateTestSitesFile()
    {
        lock (this.syncRoot)
        {
            StreamWriter oWriter = null;
            try
            {
                // Passing false overwrites any existing file.
                oWriter = new StreamWriter(TestSitesFullPath, false);
                oWriter.WriteLine("aliexpress.com");
                oWriter.WriteLine("google.com");
                oWriter.WriteLine("facebook.com");
                oWriter.WriteLine("youtube.com");
                oWriter.WriteLine("yahoo.com");
                oWriter.WriteLine("wikipedia.org");
                oWriter.WriteLine("twitter.com");
                oWriter.WriteLine("google.co.in");
                oWriter.WriteLine("taobao.com");
                oWriter.WriteLine("linkedin.com");
                oWriter.WriteLine("yahoo.co.jp");
                oWriter.WriteLine("weibo.com");
                oWriter.WriteLine("google.co.jp");
                oWriter.WriteLine("yandex.ru");
                oWriter.WriteLine("vk.com");
                oWriter.WriteLine("hao123.com");
                oWriter.WriteLine("bing.com");
                oWriter.WriteLine("google.de");
                oWriter.WriteLine("t.co");
                oWriter.WriteLine("ask.com");
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (oWriter != null)
                {
                    oWriter.Close();
                }
            }
        }
    }

    public void LoadSites()
    {
        lock (this.syncRoot)
        {
            if (!File.Exists(TestSitesFullPath)) {
                // CreateTestSitesFile takes the same lock again, which a Monitor lock allows on
                // the thread that already holds it.
                CreateTestSitesFile();
            }

            // Both lists are cleared, so reloading discards any round in progress.
            sites.Clear();
            selectedSites.Clear();
            // Create an instance of StreamReader to read from a file

            StreamReader sr = null;
            try
            {
                sr = new StreamReader(TestSitesFullPath);
                string line = sr.ReadLine();
                while (line != null)
                {
                    // Empty lines are skipped; every other line becomes a site exactly as written,
                    // without trimming.
                    if (line.Length > 0)
                    {
                        sites.Add(new TestSite(line));
                    }
                    line = sr.ReadLine();
                }
            }
            catch (Exception ex) { }
            finally
            {
                if (sr != null) { sr.Close(); }
            }
        }
    }

    public void Reset()
    {
        lock (this.syncRoot)
        {
            this.sites.AddRange(this.selectedSites);
            this.selectedSites.Clear();
        }
    }

    public TestResults Result
    {
        get
        {
            lock (this.syncRoot)
            {
                // With nothing drawn yet there is no verdict.
                if (selectedSites.Count == 0)
                {
                    return TestResults.Undetermined;
                }
                // Only the most recent draw counts: if it passed, the round passes whatever
                // earlier sites returned.
                if (selectedSites[selectedSites.Count - 1].Result == TestResults.Pass)
                {
                    return TestResults.Pass;
                }
                // A failed last draw with untried sites left is a partial failure; once none are
                // left, every site has been drawn and the last one failed, giving Fail.
                if (sites.Count > 0)
                {
                    return TestResults.PartialFailure;
                }
                return TestResults.Fail;
            }
        }
    }

#endregion Methods

}

}
