// Stand-in for Unity Ads (no ad network here): a rewarded video is ready only while the environment
// variable ADS_READY is 1; Show then reports Finished, else Failed. Each Initialize and Show prints a line.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady() { return IsReady("rewardedVideo"); }

        public static bool IsReady(string placementId) { return Environment.GetEnvironmentVariable("ADS_READY") == "1"; }

        public static void Initialize(string gameId) { Console.WriteLine("Advertisement: Initialize " + gameId); }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed;
            Console.WriteLine("Advertisement: Show " + placementId + " -> " + result);
            if (options != null && options.resultCallback != null)
                options.resultCallback(result);
        }
    }
}
