using System.Threading.Tasks;
using TicketScanner.Models;
using TicketScanner.Models.Enums;
using TicketScanner.Models.DTO;

namespace TicketScanner.Services.Popup
{
    /// <summary>
    /// Interfejs definiujący zwracane popupy w aplikacji
    /// </summary>
    public interface IPopupProviderService
    {
        /// <summary>
        /// Motoda zwracająca nazwę pliku
        /// </summary>
        /// <param name="nazwa">Ewentualna przykładowa nazwa</param>
        /// <returns>Nazwa pliku</returns>
        Task<string> NazwaPliku(string nazwa = "");

        /// <summary>
        /// Metoda edytująca kod kreskowy
        /// </summary>
        /// <param name="kod">Ewentualna przykładowe wprowadzane dane</param>
        /// <returns>Nowy lub stary kod</returns>
        Task<string> EdycjaKoduKreskowego(string kod = "");

        /// <summary>
        /// Metoda zwracająca sposób wprowadzania kodów
        /// </summary>
        /// <returns>Wybranie sposobu skanowania</returns>
        Task<string> SposobWprowadzaniaKodow();

        /// <summary>
        /// Metoda elegantsja wprowadzania danych
        /// </summary>
        /// <returns>Sposób wprowadzania danych</returns>
        Task<string> SposobWprowadzaniaDanych();

        /// <summary>
        /// Motoda do elegancji wprowadzania danych na bierząco
        /// </summary>
        /// <returns>Wprowadzone i zatwierdzone dane</returns>
        Task<ReczneWprowadzanieKodu> ReczneWprowadzanieKodow(bool bezNastepne = false);

        /// <summary>
        /// Motoda zwracająca klucz licencji
        /// </summary>
        /// <returns>Klucz wprowadzony przez użytkownika</returns>
        Task<string> KluczLicencji();

        /// <summary>
        /// Metoda wyswietalająca opcje wysyłania pliku
        /// </summary>
        /// <returns>Wybrana opcja</returns>
        Task<WyslijPlik> WyslijPlik();

        /// <summary>
        /// Metoda zwracająca dane potrzebne do wyswietlnia maila
        /// </summary>
        /// <param name="plik">Nazwa pliku</param>
        /// <returns>Tytuł adres maila który ma odebrać plik</returns>
        Task<WyslijPlikNaMaila> WyslijPlikMailem(string plik);
    }
}
