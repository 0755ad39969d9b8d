// Stand-in for Unity Ads (UnityEngine.Advertisements): after Initialize with a game id every
// placement is ready; a show ends as the viewer chooses (NextResult, watched to the end unless the
// host says otherwise) and reports it to ShowOptions.resultCallback; a show that is not ready
// fails. Every ad action is logged.
using System;
using UnityEngine;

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
        static string gameId;

        /// <summary>How the next ad shown, of either network, ends: the viewer's choice.</summary>
        public static ShowResult NextResult { get; set; } = ShowResult.Finished;

        internal static ShowResult TakeResult()
        {
            var result = NextResult;
            NextResult = ShowResult.Finished;
            return result;
        }

        internal static void Reset()
        {
            gameId = null;
            NextResult = ShowResult.Finished;
        }

        public static void Initialize(string gameId, bool testMode)
        {
            Advertisement.gameId = gameId;
            Debug.Log("Unity Ads: initialized with game id " + gameId + (testMode ? " in test mode" : ""));
        }

        public static bool IsReady(string placementId)
        {
            return !string.IsNullOrEmpty(gameId);
        }

        public static void Show(string placementId)
        {
            Show(placementId, null);
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            var result = IsReady(placementId) ? TakeResult() : ShowResult.Failed;
            Debug.Log("Unity Ads: " + placementId + " shown, " + result);
            if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(result);
        }
    }
}
