// Stand-in for the Android in-app billing plug-in (IABAndroid): there is no store, so every
// purchase ends unpaid and is reported to the game as "purchaseFailed"; restoring finds nothing.
// Each call is logged as "billing: ...".
using UnityEngine;

public static class IABAndroid {

    // Test-only: while set, a purchase is answered paid ("purchaseSucceeded"). Off unless a test sets it.
    public static bool testAnswerPaid;

    public static void init(string publicKey) {
        Debug.Log("billing: init");
    }

    public static void purchaseProduct(string productId) {
        Debug.Log("billing: purchaseProduct " + productId);
        if (testAnswerPaid) {
            Debug.Log("billing: purchase succeeded " + productId);
            Messenger<string>.Invoke("purchaseSucceeded", productId);
        } else {
            Debug.Log("billing: purchase failed " + productId);
            Messenger<string>.Invoke("purchaseFailed", productId);
        }
    }

    public static void restoreTransactions() {
        Debug.Log("billing: restoreTransactions (nothing to restore)");
    }

    public static void stopBillingService() {
        Debug.Log("billing: stopBillingService");
    }
}
