/*
 * User settings shared through StorageGlobal and read directly by services: DatabaseService
 * compares KodowaniePliku with NazwyKodowan values, and ExcelService uses TypEksportu and
 * Separator to pick the export format.
 */
using System.Collections.Generic;
using TicketScanner.Models.Enums;
using ZXing;

namespace TicketScanner.Models
{
    /// <summary>
    /// Ustawienia aplikacji zapisywane w StorageGlobal
    /// </summary>
    public class Settings
    {
        public List<BarcodeFormat> ObslugiwaneKody { get; set; }
        public int OdstepMiedzySkanowaniami { get; set; }
        public bool AutoSkanowanieWeWlasnymTypie { get; set; }
        public bool DzwiekPoZeskanowaniu { get; set; }
        public bool WibracjaPoZeskanowaniu { get; set; }
        public bool BlokujDuplikaty { get; set; }
        public int KodowaniePliku { get; set; }
        public string Separator { get; set; }
        public EksportTyp TypEksportu { get; set; }
    }
}
