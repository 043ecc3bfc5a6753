using System.Threading.Tasks;

namespace TicketScanner.Services.InAppPurchase
{
    /// <summary>
    /// Interfejs wykownywania ewentualnych zakupów aplikacji
    /// </summary>
    public interface IPurchase
    {
        /// <summary>
        /// Kupuje pełną wersję aplikacji
        /// </summary>
        Task<bool> BuyFullVersion();

        /// <summary>
        /// Motoda sprawdza czy użytkownik nabył już produkt
        /// </summary>
        Task<bool> CheckPurchase();


    }
}
