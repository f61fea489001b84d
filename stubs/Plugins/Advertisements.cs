// Stand-in for Unity Ads (UnityEngine.Advertisements, legacy Show/ShowOptions API): always ready; Show reports NextResult on a later frame.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>
        /// What the next Show reports (tests may set another result).
        /// </summary>
        public static ShowResult NextResult = ShowResult.Finished;

        public static bool isInitialized
        {
            get { return true; }
        }

        public static bool IsReady()
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = NextResult;
            Debug.Log("[UnityAds] Show " + (placementId ?? "default placement") + ": " + result);
            PluginRunner.Later(() =>
            {
                if (showOptions != null && showOptions.resultCallback != null)
                    showOptions.resultCallback(result);
            });
        }
    }
}
