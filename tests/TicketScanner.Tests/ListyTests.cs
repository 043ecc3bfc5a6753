/*
 * Tests how lists of codes are made and kept. A CRLF text file, or the first column of an xlsx,
 * becomes a list on the files page. Hand entry opens an empty list. Binary and LF-only files are
 * refused and nothing is stored. Lists are cut at the free cap of 30, and repeats and blanks are
 * dropped. Deletion waits for confirmation. The last test checks Funtions' file rules directly. "x
 * / y" on screen is scanned codes over all codes.
 */
using System.IO;
using System.Linq;
using System.Text;
using NPOI.XSSF.UserModel;
using TicketScanner.Services.Helpers;
using TicketScanner.Storage;
using Xunit;

namespace TicketScanner.Tests
{
    public class ListyTests : TestAplikacji
    {
        [Fact]
        public void TextFile_BecomesAListShownOnTheFilesPage()
        {
            DodajListe("bilety", "111", "222", "333");

            Assert.IsType<Views.PlikiPage>(Strona);
            // The list's name line is followed directly by the "Nazwa" label.
            Assert.Contains("bilety\nNazwa", TekstEkranu);
            Assert.Contains("0 / 3", TekstEkranu);
            Assert.NotNull(StorageGlobal.AktualnyPlik);
        }

        [Fact]
        public void ExcelFile_FirstColumnBecomesAList()
        {
            var skoroszyt = new XSSFWorkbook();
            var arkusz = skoroszyt.CreateSheet("kody");
            arkusz.CreateRow(0).CreateCell(0).SetCellValue("A-1");
            // Row 1 is left empty, a numeric cell sits in row 2, and row 3 only has column B. "0 /
            // 2" therefore counts A-1 and 42 only.
            arkusz.CreateRow(2).CreateCell(0).SetCellValue(42);
            arkusz.CreateRow(3).CreateCell(1).SetCellValue("druga kolumna");
            string sciezka = Path.Combine(Folder, "kody.xlsx");
            using (var plik = File.Create(sciezka))
                skoroszyt.Write(plik);

            DodajPlik("arkusz", "Z pliku", sciezka);

            Assert.IsType<Views.PlikiPage>(Strona);
            Assert.Contains("0 / 2", TekstEkranu);
        }

        [Fact]
        public void HandEntry_OpensTheContentsOfTheNewEmptyList()
        {
            DodajPlik("reczny", "Ręcznie");

            Assert.IsType<Views.ZawartoscPlikuPage>(Strona);
            // A new hand-made list shows no row lines.
            Assert.DoesNotContain(Ekran, p => p.Tekst == "[wiersz]");
            Telefon_Wstecz();
            Assert.Contains("reczny", TekstEkranu);
            Assert.Contains("0 / 0", TekstEkranu);
        }

        /// <summary>
        /// This presses the phone's back button through the static Host.Telefon.
        /// </summary>
        static void Telefon_Wstecz() => Host.Telefon.Wstecz();

        [Fact]
        public void WrongFiles_BinaryOrNotOneCodeALine_AreRefusedAndNothingStored()
        {
            string binarny = Path.Combine(Folder, "obraz.bin");
            // These bytes include zeros, which fail the text check.
            File.WriteAllBytes(binarny, new byte[] { 0x89, 0x50, 0x4E, 0x47, 0, 1, 2, 3 });
            // This text has LF line ends only, and the same shape is refused in the format check
            // below.
            string bezWierszy = ZapiszPlik("unix.txt", "1234567890\n1234567890\n1234567890");

            foreach (var sciezka in new[] { binarny, bezWierszy })
            {
                DodajPlik("zly", "Z pliku", sciezka);
                Assert.Equal(AppResources.MessageNieobslugiwanyPlik, Alert.Message);
                Odpowiedz();
            }
            Stuknij("Pliki z kodami");
            Assert.DoesNotContain("zly", TekstEkranu);
            // No refused file became the current list.
            Assert.Null(StorageGlobal.AktualnyPlik);
        }

        [Fact]
        public void OverFreeCap_ListIsCutAt30AndThePurchaseOffered()
        {
            // 35 codes go in against a free cap of 30.
            DodajListe("duza", Enumerable.Range(1, 35).Select(i => $"K{i}").ToArray());

            Assert.Equal(AppResources.MessageDodanoPlikLimit, Alert.Message);
            // Answering yes to the purchase offer reaches the store error, since the test host has
            // no store.
            Odpowiedz(true);
            Assert.Equal(AppResources.MessageErrorSklep, Alert.Message);
            Odpowiedz();
            Stuknij("Pliki z kodami");
            Assert.Contains("0 / 30", TekstEkranu);
        }

        [Fact]
        public void RepeatedCodes_AreStoredOnce()
        {
            // Six entries hold one blank and two repeats, leaving 1, 2 and 3.
            DodajListe("powtorki", "1", "2", "1", "", "3", "2");

            Assert.Contains("0 / 3", TekstEkranu);
        }

        [Fact]
        public void Delete_AfterConfirmation_ForgetsTheCurrentList()
        {
            DodajListe("pierwszy", "1");
            // The second list is added from the menu, because after the first one the files page
            // is on screen.
            DodajListe_ZMenu("drugi", "2");

            // Index 1 picks the second delete icon, which belongs to "drugi".
            Stuknij("ic_delete.png", 1);
            Assert.Equal($"{AppResources.MessageUsunPlik} drugi", Alert.Message);
            Odpowiedz(false);
            Assert.Contains("drugi", TekstEkranu);

            Stuknij("ic_delete.png", 1);
            Odpowiedz(true);
            Assert.DoesNotContain("drugi", TekstEkranu);
            Assert.Contains("pierwszy", TekstEkranu);
            WrocDoMenu();
            Stuknij("Skanuj plik");
            // Deleting the current list leaves none current, although "pierwszy" remains.
            Assert.Equal(AppResources.MessageBrakAktualnego, Alert.Message);
        }

        void DodajListe_ZMenu(string nazwa, params string[] kody)
        {
            WrocDoMenu();
            DodajListe(nazwa, kody);
        }

        [Fact]
        public void FilesPage_RowOpensContents_ScanIconOpensScanner()
        {
            DodajListe("lista", "777");
            WrocDoMenu();
            Stuknij("Pliki z kodami");

            Stuknij("[wiersz]");
            Assert.IsType<Views.ZawartoscPlikuPage>(Strona);
            Assert.Contains("777", TekstEkranu);

            Host.Telefon.Wstecz();
            // The row's scan icon opens the scanner on that list.
            Stuknij("zxinglib_icon.png");
            Assert.IsType<Views.SkanerPage>(Strona);
            Assert.Contains("0 / 1", TekstEkranu);
        }

        [Fact]
        public void Funtions_RulesForTextBinaryAndFormat()
        {
            var f = new Funtions();
            byte[] Ascii(string s) => Encoding.ASCII.GetBytes(s);

            // CRLF text passes the text check. A space, an empty array and control bytes all fail
            // it.
            Assert.True(f.SprawdzCzyPlikTekstowy(Ascii("123\r\nABC\r\n")));
            Assert.False(f.SprawdzCzyPlikTekstowy(Ascii("12 34")));
            Assert.False(f.SprawdzCzyPlikTekstowy(new byte[0]));
            Assert.False(f.SprawdzCzyPlikTekstowy(new byte[] { 1, 2, 3 }));

            Assert.False(f.SprawdzCzyPlikBinarny(Ascii("123")));
            // A multi-byte UTF-8 letter makes the data count as binary.
            Assert.True(f.SprawdzCzyPlikBinarny(Encoding.UTF8.GetBytes("123ą")));

            // CRLF-separated lines and a single short line pass the format check. The same lines
            // joined by LF fail it.
            Assert.True(f.SprawdzPoprawnoscPliku(Ascii("1234567890\r\n1234567890\r\n1")));
            Assert.True(f.SprawdzPoprawnoscPliku(Ascii("12345")));
            Assert.False(f.SprawdzPoprawnoscPliku(Ascii("1234567890\n1234567890\n1")));
        }
    }
}
