using System.Collections.Generic;

namespace TicketScanner.Models.DTO.Eksport
{
    /// <summary>
    /// Plik z wpisami do eksportu
    /// </summary>
    public class Plik
    {
        public string Nazwa { get; set; }
        public List<DaneZPliku> Wpisy { get; set; }
    }
}
