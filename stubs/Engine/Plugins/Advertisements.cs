// Stand-in for Unity Ads (UnityEngine.Advertisements): a request is recorded in Engine.Host.Log and
// no ad is shown, which the result callback is told.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static void Show(string placementId, ShowOptions options)
        {
            Engine.Host.Record("ad video " + placementId);
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Failed);
        }
    }
}
