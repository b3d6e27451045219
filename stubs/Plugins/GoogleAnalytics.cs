// Stand-in for the Google Analytics plug-in (Google.analytics): there is no network, so each
// page view, button event and event action is only logged as "analytics: ...".
using UnityEngine;

public static class Google {
    public static readonly GoogleAnalytics analytics = new GoogleAnalytics();
}

public class GoogleAnalytics {

    public void logPageView(string page) {
        Debug.Log("analytics: page " + page);
    }

    public void logButtonEvent(string button) {
        Debug.Log("analytics: button " + button);
    }

    public void logEventAction(string action) {
        Debug.Log("analytics: event " + action);
    }

    public void logEventAction(string action, int value) {
        Debug.Log("analytics: event " + action + " = " + value);
    }
}
