// Stand-in for Unity Ads, an ad service: no ad is ready unless the caller readies one with the result
// it will end in; Show hands that result to the callback.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements {
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement {
        static readonly Dictionary<string, ShowResult> ready = new Dictionary<string, ShowResult>();

        internal static void Reset() { ready.Clear(); }

        /// <summary>Readies one ad for the placement, which ends in that result when shown.</summary>
        public static void Prepare(string placementId, ShowResult result) { ready[placementId] = result; }

        public static bool IsReady(string placementId) { return ready.ContainsKey(placementId); }

        public static void Show(string placementId, ShowOptions options) {
            ShowResult result;
            if (!ready.TryGetValue(placementId, out result)) result = ShowResult.Failed;
            ready.Remove(placementId);
            if (options.resultCallback != null) options.resultCallback(result);
        }
    }
}
