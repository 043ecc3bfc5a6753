using System;
using SQLite;

namespace TicketScanner.Models.DTO
{
    /// <summary>
    /// Nagłówek pliku z kodami
    /// </summary>
    public class Plik
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public string Nazwa { get; set; }
        public DateTime DataUtworzenia { get; set; }

        /// <summary>
        /// "zeskanowane / wszystkie"
        /// </summary>
        [Ignore]
        public string PostepSkanowania { get; set; }
    }
}
