/*
 * Holds one in-app store purchase record: when it was made, its identifiers, token and payload,
 * and its PurchaseState from the billing plugin.
 */
using System;
using Plugin.InAppBilling;

namespace TicketScanner.Models
{
    /// <summary>
    /// Zakup pełnej wersji w sklepie
    /// </summary>
    public class PurchaseInApp
    {
        public DateTime PurchasedDateTime { get; set; }
        public string Peyload { get; set; }
        public string Id { get; set; }
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }
        public PurchaseState State { get; set; }
    }
}
