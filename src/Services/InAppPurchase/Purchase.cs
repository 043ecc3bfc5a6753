/*
 * Checks for and buys the single full-version in-app product through Plugin.InAppBilling. On
 * success it stores the purchase details in StorageGlobal.PurchaseInApp and sets
 * StorageGlobal.PelnaWersja to true. Each method opens its own billing connection, runs one query
 * or purchase, and disconnects in a finally block before returning.
 */
using Plugin.InAppBilling;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace TicketScanner.Services.InAppPurchase
{ 
    public class Purchase : IPurchase
    {
        IInAppBilling current;
        /// <summary>
        /// Product identifier that is matched against owned purchases and passed to PurchaseAsync,
        /// so both methods rely on the same value.
        /// </summary>
        const string productId = "ticketscannerfull";
        public Purchase()
        {
            current = CrossInAppBilling.Current;
        }
        public async Task<bool> CheckPurchase()
        {
            try
            {
                var connected = await current.ConnectAsync(true);
                if (connected)
                {
                    var purchases = await current.GetPurchasesAsync(ItemType.InAppPurchase);
                    // Takes the first owned purchase with this product id, and a null purchase
                    // list gives null, which counts as not owned.
                    var productPurchase = purchases?.Where(x => x.ProductId == productId)?.FirstOrDefault();
                    if (productPurchase != null)
                    {
                        Storage.StorageGlobal.PurchaseInApp = new Models.PurchaseInApp()
                        {
                            PurchasedDateTime = productPurchase.TransactionDateUtc,
                            Peyload = productPurchase.Payload,
                            Id = productPurchase.Id,
                            ProductId = productPurchase.ProductId,
                            PurchaseToken = productPurchase.PurchaseToken,
                            State = productPurchase.State
                        };

                        Storage.StorageGlobal.PelnaWersja = true;
                        return true;
                    }
                }
                // Reached when there is no connection or the product is not found. It returns
                // false without resetting PelnaWersja, so an earlier true value stays.
                return false;
            }
            catch (Exception)
            {
                // Any billing error is swallowed and reported as not purchased, and the finally
                // block still disconnects first.
                return false;
            }
            finally
            {
                await current.DisconnectAsync();
            }
        }
        public async Task<bool> BuyFullVersion()
        {
            bool buyOk = true;
            try
            {
                if (await current.ConnectAsync())
                {
                    var purchase = await current.PurchaseAsync(productId, ItemType.InAppPurchase);
                    // A null result clears the full-version flag and shows the localized store
                    // error.
                    if (purchase == null)
                    {
                        Storage.StorageGlobal.PelnaWersja = false;
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("InApp Purchase", AppResources.MessageErrorSklep, "OK");
                        buyOk = false;

                    }
                    else if (purchase.State == PurchaseState.Purchased)
                    {
                        Storage.StorageGlobal.PurchaseInApp = new Models.PurchaseInApp()
                        {
                            PurchasedDateTime = purchase.TransactionDateUtc,
                            Peyload = purchase.Payload,
                            Id = purchase.Id,
                            ProductId = purchase.ProductId,
                            PurchaseToken = purchase.PurchaseToken,
                            State = purchase.State
                        };

                        Storage.StorageGlobal.PelnaWersja = true;
                        buyOk = true;
                    }
                    else
                    {
                        // Any state other than Purchased shows its enum name to the user, returns
                        // false and leaves PelnaWersja unchanged.
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("InApp Purchase", $"Purchase state: {purchase.State.ToString()}", "OK");
                        buyOk = false;
                    }

                }
                else
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("InApp Purchase", AppResources.MessageInAppPurchaseNoConnet, "OK");
                    buyOk = false;
                }
            }
            catch (Exception ex)
            {
                // The exception message is shown as is, and the method returns false instead of
                // rethrowing.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("InApp Purchase", ex.Message, "OK");
                buyOk = false;
            }
            finally
            {
                // Runs on every path, after any alert has finished, so the connection is closed
                // before buyOk is returned.
                await CrossInAppBilling.Current.DisconnectAsync();
            }
            return buyOk;
        }
    }
}
