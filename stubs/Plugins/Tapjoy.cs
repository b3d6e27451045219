// Stand-in for the Tapjoy offer-wall plug-in (TapjoyPlugin, JavaVM): there is no offer wall, so each
// call is logged as "tapjoy: ..."; GetTapPoints answers, as the native side does, by sending
// "TapPointsLoaded" with the points to the object named in SetCallbackHandler.
using UnityEngine;

public static class JavaVM {
    public static void AttachCurrentThread() {
        Debug.Log("tapjoy: JavaVM.AttachCurrentThread");
    }
}

public static class TapjoyPlugin {

    // Test-only: the points earned on the offer wall. 0 unless a test sets it.
    public static int testPoints;

    static string callbackHandler;

    public static void SetCallbackHandler(string handlerName) {
        Debug.Log("tapjoy: SetCallbackHandler " + handlerName);
        callbackHandler = handlerName;
    }

    public static void RequestTapjoyConnect(string appId, string secretKey) {
        Debug.Log("tapjoy: RequestTapjoyConnect " + appId);
    }

    public static void SetUserID(string userId) {
        Debug.Log("tapjoy: SetUserID " + userId);
    }

    public static void SetEarnedPointsNotifier() {
        Debug.Log("tapjoy: SetEarnedPointsNotifier");
    }

    public static void SetUserDefinedColorWithIntValue(int color) {
        Debug.Log("tapjoy: SetUserDefinedColorWithIntValue " + color);
    }

    public static void ShowOffers() {
        Debug.Log("tapjoy: ShowOffers");
    }

    public static void GetTapPoints() {
        Debug.Log("tapjoy: GetTapPoints");
        GameObject handler = callbackHandler == null ? null : GameObject.Find(callbackHandler);
        if (handler == null) {
            Debug.Log("tapjoy: no callback handler named " + callbackHandler);
            return;
        }
        handler.SendMessage("TapPointsLoaded", testPoints.ToString());
    }

    public static int QueryTapPoints() {
        Debug.Log("tapjoy: QueryTapPoints " + testPoints);
        return testPoints;
    }

    public static void ShowFeaturedAppFullScreenAd() {
        Debug.Log("tapjoy: ShowFeaturedAppFullScreenAd");
    }

    public static void ShowDisplayAd() {
        Debug.Log("tapjoy: ShowDisplayAd");
    }

    public static void SendShutDownEvent() {
        Debug.Log("tapjoy: SendShutDownEvent");
    }
}
