// Stand-in for the maker's SDK (TechMgr): in-app billing, which answers unpaid unless a test says otherwise.
using System;

namespace TechMgr {
    public static class Billing {
        public static event Action<string> OnPurchaseProductSucceedDelegate;
        public static event Action<string> OnPurchaseProductFailedDelegate;
        public static event Action<bool> OnRestoreCompletedDelegate;

        // There is no store to pay here; only a test's own call sets this.
        public static bool answerPaid;

        public static void PurchaseProduct(string productId) {
            if (answerPaid) {
                OnPurchaseProductSucceedDelegate?.Invoke(productId);
            } else {
                OnPurchaseProductFailedDelegate?.Invoke("Purchase of " + productId + " was not paid");
            }
        }

        public static void RestorePurchases() {
            OnRestoreCompletedDelegate?.Invoke(answerPaid);
        }
    }
}
