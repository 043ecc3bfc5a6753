/*
 * One barcode row of a stored file, persisted by SQLite, with IdPliku holding the owning Plik's
 * Id; the _DTO setters change a value and refresh the bound row in one step.
 */
using System;
using SQLite;
using TicketScanner.Models.Abstract;

namespace TicketScanner.Models.DTO
{
    /// <summary>
    /// Wpis (kod kreskowy) pliku
    /// </summary>
    public class DaneZPliku : ModelBase
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public Guid IdPliku { get; set; }
        public string KodKreskowy { get; set; }
        /// <summary>
        /// Zeskanowano and DataZeskanowania are set together when a code is scanned and cleared
        /// together when the code is edited.
        /// </summary>
        public bool Zeskanowano { get; set; }
        public DateTime? DataZeskanowania { get; set; }

        // Setters that also refresh the row on screen
        public string KodKreskowy_DTO { set { KodKreskowy = value; OnPropertyChanged(nameof(KodKreskowy)); } }
        public bool Zeskanowano_DTO { set { Zeskanowano = value; OnPropertyChanged(nameof(Zeskanowano)); } }
        public DateTime? DataZeskanowania_DTO { set { DataZeskanowania = value; OnPropertyChanged(nameof(DataZeskanowania)); } }
    }
}
