using System;
using System.Collections.Generic;
using TicketScanner.Models.DTO;

namespace TicketScanner.Services.Database
{
    /// <summary>
    /// Interfejs serwisu bazy danych
    /// </summary>
    public interface IDatabaseService
    {
        /// <summary>
        /// Zwraca status dalej wykonywania zapytyania, czy istnieje już plik o podanej nazwie, id zapisanego pliku oraz Id wykonanego zapytania
        /// </summary>
        /// <param name="nazwa">Nazwa pliku</param>
        /// <param name="data">Bajty pliku</param>
        /// <returns>Status danej operacji, Id pliku, czy istnieje już plik o podanej nazwie, Guid zanotowanego wykonanego zapytania w bazie danych</returns>
        (bool, int, bool, Guid?) DodajNowyPlik(string nazwa, byte[] data, string fileName, string filePath);

        /// <summary>
        /// Zwraca status dalej wykonywania zapytyania, czy istnieje już plik o podanej nazwie, id zapisanego pliku oraz Id wykonanego zapytania
        /// </summary>
        /// <param name="nazwa">Nazwa pliku</param>
        /// <param name="data">Pojedyńcze kody kreskowe</param>
        /// <returns>Status danej operacji, Id pliku, czy istnieje już plik o podanej nazwie, Guid zanotowanego wykonanego zapytania w bazie danych</returns>
        (bool, int, bool, Guid?) DodajNowyPlik(string nazwa, List<string> data);

        /// <summary>
        /// Pobiera nagłówki wszystkich plików
        /// </summary>
        /// <returns>Nagłówki plików</returns>
        List<Plik> PobierzNaglowkiWszystkichPlikow();

        /// <summary>
        /// Pobiera zawartość pliku
        /// </summary>
        /// <param name="idPliku">Id pliku</param>
        /// <returns>Wpisy z pliku</returns>
        List<DaneZPliku> PobierzZawartoscPliku(Guid idPliku);

        /// <summary>
        /// Usuwa plik wraz z zawartością
        /// </summary>
        /// <param name="idPliku">Id pliku</param>
        /// <returns>status wykonania operacji</returns>
        bool UsunPlikZZawartoscia(Guid idPliku);

        /// <summary>
        /// Usuwa wpis z pliku
        /// </summary>
        /// <param name="idWpisu">Id wpisu</param>
        /// <returns>status wykonania operacji</returns>
        bool UsunWpisZPlikiu(Guid idWpisu);

        /// <summary>
        /// Edycja wpisu znajdującego się w pliku
        /// </summary>
        /// <param name="idWpisu">Id wpisu</param>
        /// <param name="kodKreskowy">Nowy kod Kreskowy</param>
        /// <returns>status wykonania operacji</returns>
        bool EdycjaWpisu(Guid idWpisu, string kodKreskowy);

        /// <summary>
        /// Dodaje ręcznie wpisany kod kreskowy
        /// </summary>
        /// <param name="idPliku">Id pliku do którego ma zostać dodany wpis</param>
        /// <param name="kodKreskowy">Kod, który będzie dodany do pliku</param>
        /// <returns>true - plik dodany, false - błąd w dodawaniu</returns>
        bool DodajWpisDoPliku(Guid idPliku, string kodKreskowy);

        /// <summary>
        /// Zwraca status wykonania operacji,oraz czy kod do skanowania już jest w bazie
        /// </summary>
        /// <param name="idPliku">Id pliku</param>
        /// <param name="kodKreskowy">Kod do sprawdzenia</param>
        /// <returns>Status wykonania operacji,oraz czy kod do skanowania już jest w bazie</returns>
        (bool, bool) ZeskanowanoKodZPliku(Guid idPliku, string kodKreskowy);

        /// <summary>
        /// Zwraca ilość kodów w pliku
        /// </summary>
        /// <param name="idPliku">Id pliku</param>
        /// <returns>Ilość kodów</returns>
        (int?, int?) IloscKodow(Guid idPliku);

        /// <summary>
        /// Pobiera dane, które mają zostać wyeksportowane
        /// </summary>
        /// <param name="idPliku">Id pliku</param>
        /// <returns>Plik zawierający wpisy do eksportu</returns>
        Models.DTO.Eksport.Plik PobierzDaneDoEksportu(Guid idPliku);
    }
}
