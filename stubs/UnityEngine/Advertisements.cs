// Stand-in for the engine's ads service (UnityEngine.Advertisements): plain, always ready; the host sets the next result.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        // Set by the host (the viewer's part): how every later video ends, until set again.
        public static ShowResult NextResult = ShowResult.Finished;

        // The placements shown, in order.
        public static readonly List<string> Shown = new List<string>();

        public static bool IsReady(string placementId)
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Shown.Add(placementId);
            Debug.Log("Ad shown: " + placementId + " (" + NextResult + ")");
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(NextResult);
            }
        }
    }
}
