using System.IO;

namespace TicketScanner.Services.Helpers
{
    /// <summary>
    /// Interfejs służący do eksportu funkcji do drugich  projektów
    /// </summary>
    public interface IFunctions
    {
        /// <summary>
        /// Metoda weryfikuje zapis w pliku:
        ///     * Weryfikacja czy w danym pliku występuje tylko jedna linijka
        ///     * kod kreskowy jest tyle samo liczbowy
        ///     * prawidłowa ilość znaków
        /// </summary>
        /// <param name="dane">Bajty do weryfikacji</param>
        /// <returns>true - dane prawidłowe, false - dane nieporpawne</returns>
        bool SprawdzPoprawnoscPliku(byte[] dane);


        /// <summary>
        /// Metoda sprawdzająca czy plik jest plikiem tekstowym
        /// </summary>
        /// <param name="dane">Dane pliku po wczytaniu</param>
        /// <returns>true - tekstowy, false - błędny plik</returns>
        bool SprawdzCzyPlikTekstowy(byte[] dane);

        /// <summary>
        /// Metoda szukająca znaków nieprawidłowych dla plików tekstowych
        /// </summary>
        /// <param name="dane">Dane do sprawdzenia</param>
        /// <returns>true - binarny, false - błędny plik</returns>
        bool SprawdzCzyPlikBinarny(byte[] dane);

        /// <summary>
        /// Metoda konwertująca strumień na bajty
        /// </summary>
        /// <param name="input">Strumień biajtów</param>
        /// <returns>byty z pliku</returns>
        byte[] StreamToByteArray(Stream input);

        
    }
}
