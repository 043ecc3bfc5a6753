// Stand-in for Plugin.InAppBilling, the store's billing service (not served). It answers unpaid:
// no purchases, and a purchase does not go through. Only a test's own call to Purchases.Add may
// set a purchase.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public enum ItemType { InAppPurchase, Subscription }

    public enum PurchaseState { Unknown, Purchased, Canceled, Refunded, Pending }

    public class InAppBillingPurchase
    {
        public string Id { get; set; }
        public string ProductId { get; set; }
        public DateTime TransactionDateUtc { get; set; }
        public string Payload { get; set; }
        public string PurchaseToken { get; set; }
        public PurchaseState State { get; set; }
    }

    public interface IInAppBilling
    {
        Task<bool> ConnectAsync(bool enablePendingPurchases = false);
        Task DisconnectAsync();
        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType);
    }

    public static class CrossInAppBilling
    {
        public static Sklep Current { get; } = new Sklep();
    }

    public class Sklep : IInAppBilling
    {
        public List<InAppBillingPurchase> Purchases { get; } = new List<InAppBillingPurchase>();

        public Task<bool> ConnectAsync(bool enablePendingPurchases = false) => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType) =>
            Task.FromResult<IEnumerable<InAppBillingPurchase>>(Purchases.ToArray());

        /// <summary>
        /// Returns null at once, where the real plugin opens the store's purchase flow and reports
        /// the completed purchase.
        /// </summary>
        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType) =>
            Task.FromResult<InAppBillingPurchase>(null);
    }
}
