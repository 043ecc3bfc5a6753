using System.Threading.Tasks;
using Xamarin.Forms;

namespace TicketScanner.Services.Navigation
{
    /// <summary>
    /// Interfejs pozwalający na rozwiązanie problemu dwuwymiarowej nawigacji w Xamarin.Forms
    /// </summary>
    public interface INavigationService
    {
        /// <summary>
        /// Pobira poprzednią stronę do nawigacji
        /// </summary>
        string OstatniaStrona { get; }

        /// <summary>
        /// Przypisuje i pobiera poprzednią stronę
        /// </summary>
        string PrzedOstatniaStrona { get; }

        /// <summary>
        /// Obiekt do tranferu danych pomiędzy widokami
        /// </summary>
        object TranferObject { get; set; }

        /// <summary>
        /// Flaga pozwalająca na weryfikację czy należy wrócić
        /// </summary>
        bool GoBackNow { get; set; }

        /// <summary>
        /// Nawigacja (!!!Ważne aby przypisać w App.Xaml.cs)
        /// </summary>
        INavigation Navigation { get; set; }

        /// <summary>
        /// Nawigacja do generycznej strony z opcjonalnymi danymi
        /// </summary>
        /// <typeparam name="T">Docelowa strona</typeparam>
        /// <param name="tranferObject">Opcjonalny obiket typu object</param>
        Task Navigate<T>(object tranferObject = null);

        /// <summary>
        /// Motoda powrotu do poprzeniej strony
        /// </summary>
        /// <param name="tranferObject">Opcjonalny obiket typu object</param>
        Task GoBack(object tranferObject = null);
    }
}
