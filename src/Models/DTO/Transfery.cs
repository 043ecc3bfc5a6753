using System;
using System.Collections.Generic;

namespace TicketScanner.Models.DTO
{
    /// <summary>
    /// Dane dla strony plików
    /// </summary>
    public class PlikiTransfer
    {
        public List<Plik> Pliki { get; set; }
        public Guid? OstatnioDodanyPlik { get; set; }
        public bool PrzejdzDoZawartosciPliku { get; set; }
    }

    /// <summary>
    /// Dane dla strony zawartości pliku
    /// </summary>
    public class ZawartoscPlikuTransfer
    {
        public List<DaneZPliku> ZawartoscPliku { get; set; }
        public Guid IdPliku { get; set; }
    }

    /// <summary>
    /// Skanowanie (sprawdzanie) kodów z pliku
    /// </summary>
    public class SkanowanieZawrtosciPlikuTransfer
    {
        public Guid IdPliku { get; set; }
    }

    /// <summary>
    /// Dodawanie kodów do pliku skanerem
    /// </summary>
    public class DodawaniaKodowPrzezSkanerTransfer
    {
        public Guid IdPliku { get; set; }
    }

    /// <summary>
    /// Kod wprowadzony ręcznie; Kontynuj - czy wprowadzać dalej
    /// </summary>
    public class ReczneWprowadzanieKodu
    {
        public string KodKreskowy { get; set; }
        public bool Kontynuj { get; set; }
    }

    /// <summary>
    /// Dane maila z plikiem
    /// </summary>
    public class WyslijPlikNaMaila
    {
        public string AdresEmail { get; set; }
        public string Temat { get; set; }
        public bool Anuluj { get; set; }
    }
}
