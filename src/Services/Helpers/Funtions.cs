/*
 * Classifies raw file bytes as text or binary and checks their line structure. Bytes are decoded
 * as ASCII or UTF-16 according to the stored encoding setting. The assembly attribute registers
 * Funtions with the Xamarin.Forms DependencyService. StreamToByteArray produces the byte arrays
 * these checks take.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using TicketScanner.Services.Helpers;

[assembly: Xamarin.Forms.Dependency(typeof(Funtions))]

namespace TicketScanner.Services.Helpers
{
    public class Funtions : IFunctions
    {
        public bool SprawdzCzyPlikTekstowy(byte[] dane)
        {
            if (dane.Length == 0)
                return false;
            // ASCII decoding turns each byte above 127 into '?', which then fails the
            // letter-or-digit test below.
            string tekst = (Storage.StorageGlobal.Settings.KodowaniePliku == (int)NazwyKodowan.ASCII) ? Encoding.ASCII.GetString(dane)?.Trim() : Encoding.Unicode.GetString(dane)?.Trim();

            // Only the first 50 bytes are checked. A space, tab or punctuation mark among them
            // returns false, and text that is empty after trimming returns true.
            foreach (var z in Encoding.ASCII.GetBytes(tekst).Take(50).ToArray())
            {
                if (!char.IsLetterOrDigit((char)z) && z != 13 && z != 10) 
                    return false;                
            }
            return true;
        }


        public bool SprawdzCzyPlikBinarny(byte[] dane)
        {
            // Sprawdzenie czy plik nie zawiera tekstu w innym kodowaniu  tzn. zawiera znaki powyżej 127 kodu. ASCII
            // Latin1 zostawia każdy bajt jako jeden znak; ASCII zamieniłby znaki powyżej 127 na '?'.
            if (dane.Length == 0)
                return false;
            string tekst = (Storage.StorageGlobal.Settings.KodowaniePliku == (int)NazwyKodowan.ASCII) ? Encoding.Latin1.GetString(dane)?.Trim() : Encoding.Unicode.GetString(dane)?.Trim();
            // Only the first 100 characters are counted, and a single code above 127 is enough to
            // report binary.
            int wyliczenie = tekst.Take(100).Where(x => x > 127).Count();
            return wyliczenie > 0 ? true : false;
        }
        public bool SprawdzPoprawnoscPliku(byte[] dane)
        {
            string tekst = (Storage.StorageGlobal.Settings.KodowaniePliku == (int)NazwyKodowan.ASCII) ? Encoding.ASCII.GetString(dane)?.Trim() : Encoding.Unicode.GetString(dane)?.Trim();
            // True when the trimmed text contains a CRLF or has at most 20 characters, so a single
            // 30-character line fails.
            if (tekst.IndexOf("\r\n") > 0 || tekst.Count() <= 20)
                return true;
            return false;
        }

        public byte[] StreamToByteArray(Stream input)
        {
            // Copies from the stream's current position to its end.
            MemoryStream ms = new MemoryStream();
            input.CopyTo(ms);
            return ms.ToArray();
        }
    }
}
