using System.Collections.Generic;

namespace TicketScanner.Services.Platform
{
    /// <summary>
    /// Same service both reads .xls/.xlsx bytes into barcode strings and writes a file for a stored
    /// list, returning its path.
    /// </summary>
    public interface IExcelService
    {
        /// <summary>
        /// Metoda do załadowania danych z pliku .xls, xlsx
        /// </summary>
        /// <param name="dane">Dane do załadowania</param>
        /// <returns>Załadowane dane</returns>
        List<string> LadujDaneZExcela(byte[] dane);


        /// <summary>
        /// Metoda wykonująca eksport danych z aplikacji do pliku 
        /// </summary>
        /// <param name="idPliku">Id pliku do eksportu danych</param>
        /// <param name="pokazKomunikat">Wartość informująca czy należy pokazać komunikat</param>
        /// <returns>Ścieżka z wyeksportowanymi danymi</returns>
        string GenerujPlik(System.Guid idPliku, bool pokazKomunikat);
    }
}
