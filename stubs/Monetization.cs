// Stand-in for Unity Ads (UnityEngine.Monetization): no ad service is reached. Placements are ready
// once Initialize was called, and a shown video plays to its end at once.
namespace UnityEngine.Monetization
{
    public enum ShowResult { Finished, Skipped, Failed }

    public delegate void ShowAdFinishCallback(ShowResult result);

    public class ShowAdCallbacks
    {
        public ShowAdFinishCallback finishCallback;
    }

    public class PlacementContent
    {
        public string placementId;
    }

    public class ShowAdPlacementContent : PlacementContent
    {
        public void Show(ShowAdCallbacks callbacks = null)
        {
            Debug.Log("Ad shown: " + placementId);
            Monetization.lastShown = placementId;
            callbacks?.finishCallback?.Invoke(Monetization.result);
        }
    }

    public static class Monetization
    {
        static bool initialized;

        // Set by tests: how the next video ends, and which placement was shown last.
        internal static ShowResult result = ShowResult.Finished;
        internal static string lastShown;

        public static void Initialize(string gameId, bool testMode) => initialized = true;
        public static bool IsReady(string placementId) => initialized;

        public static PlacementContent GetPlacementContent(string placementId) =>
            initialized ? new ShowAdPlacementContent { placementId = placementId } : null;
    }
}
