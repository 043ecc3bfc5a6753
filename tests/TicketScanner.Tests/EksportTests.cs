/*
 * Tests exporting a two-code list. Save must write the list in each export type that settings
 * allow, into the Documents folder under the per-test home. Mail must refuse an empty address,
 * then compose a mail with the .xls attached and remember the address. The menu's send popup must
 * route to file, share sheet or mail, while cancel and a double tap add nothing. Mail and share
 * output goes to the console writer Wyjscie, which the asserts search.
 */
using System;
using System.IO;
using Host;
using Newtonsoft.Json.Linq;
using TicketScanner.Models.Enums;
using TicketScanner.Services.Platform;
using TicketScanner.Storage;
using Xunit;

namespace TicketScanner.Tests
{
    public class EksportTests : TestAplikacji
    {
        /// <summary>
        /// The base class points HOME at Folder/home, so every test gets its own empty Documents
        /// folder here.
        /// </summary>
        string Dokumenty => Path.Combine(Folder, "home", "Documents");

        /// <summary>
        /// This leaves the contents page of "lista" open, holding codes 111 and 222.
        /// </summary>
        void OtworzListe()
        {
            DodajListe("lista", "111", "222");
            WrocDoMenu();
            Stuknij("Podgląd");
        }

        [Fact]
        public void Save_WritesTheListInTheFormatTheSettingsName()
        {
            OtworzListe();
            var settings = StorageGlobal.Settings;
            // A comma separator makes the CSV row text predictable, as in "111,Nie,".
            settings.Separator = ",";
            foreach (EksportTyp typ in Enum.GetValues(typeof(EksportTyp)))
            {
                settings.TypEksportu = typ;
                // Settings is read, changed and assigned back on each pass, so the new export type
                // goes through the setter before Save is tapped.
                StorageGlobal.Settings = settings;

                Stuknij("[dotknij] Zapisz");

                // The alert's message carries the written path. It is answered before the file is
                // read.
                Assert.Equal(AppResources.LabelZapiszDoPliku, Alert.Title);
                string sciezka = Alert.Message;
                Odpowiedz();
                byte[] dane = File.ReadAllBytes(sciezka);
                string tekst = File.ReadAllText(sciezka);
                switch (typ)
                {
                    case EksportTyp.ExcelXls:
                    case EksportTyp.ExcelXlsx:
                        // Both Excel types are read back through ExcelService, and the first cell
                        // is the header label.
                        Assert.Equal(new[] { AppResources.LabelKodKreskowy, "111", "222" }, new ExcelService().LadujDaneZExcela(dane));
                        break;
                    case EksportTyp.CSV:
                        // Carriage returns are stripped so the check holds for either line ending.
                        // "Nie" marks a code as not scanned.
                        Assert.StartsWith("111,Nie,\n222,Nie,", tekst.Replace("\r", ""));
                        break;
                    case EksportTyp.Json:
                        Assert.Equal("222", (string)JObject.Parse(tekst)["Wpisy"][1]["KodKreskowy"]);
                        break;
                    case EksportTyp.XML:
                        Assert.Contains("<KodKreskowy>111</KodKreskowy>", tekst);
                        break;
                }
                // The file is named after the list, plus the extension of the chosen type.
                Assert.StartsWith(Path.Combine(Dokumenty, "lista."), sciezka);
            }
        }

        [Fact]
        public void Mail_NeedsAnAddress_ComposesWithTheFileAndRemembersTheAddress()
        {
            OtworzListe();

            Stuknij("[dotknij] Mail");
            Stuknij("Wyślij");
            // With an empty address, the alert appears and the mail popup stays open.
            Assert.Equal(AppResources.MessageWprowadzAdresEmail, Alert.Message);
            Odpowiedz();
            Assert.IsType<Views.Popups.WyslijNaEmailPopupPage>(Strona);

            Wpisz("jan@firma.example");
            Stuknij("Wyślij");

            // No export type was set here, so the attachment is lista.xls.
            Assert.Contains("[e-mail] do: jan@firma.example; temat: Ticket scanner: lista", Wyjscie.ToString());
            Assert.Contains($"[e-mail] załącznik: {Path.Combine(Dokumenty, "lista.xls")}", Wyjscie.ToString());
            Assert.Equal("jan@firma.example", StorageGlobal.OstatnioUzytyAdresEmail);
            Stuknij("[dotknij] Mail");
            // Reopening Mail fills the field with the remembered address.
            Assert.Contains("[pole] jan@firma.example", TekstEkranu);
        }

        [Fact]
        public void SendFromMenu_ToFileByMailToShareSheet_AndCancelMakesNothing()
        {
            DodajListe("lista", "111");
            WrocDoMenu();

            Stuknij("Wyślij plik");
            Assert.IsType<Views.Popups.WyslijPlikPopupPage>(Strona);
            // A second tap on the same text while the popup shows must write no file and raise no
            // alert.
            Stuknij("Wyślij plik");
            Assert.False(Directory.Exists(Dokumenty) && Directory.GetFiles(Dokumenty).Length > 0);
            Assert.Null(Alert);

            Stuknij("Wyślij plik");
            Stuknij("Zapisz do pliku");
            Assert.Equal(Path.Combine(Dokumenty, "lista.xls"), Alert.Message);
            Odpowiedz();

            Stuknij("Wyślij plik");
            Stuknij("Udostępnij");
            Assert.Contains($"[udostępnij] Udostępnij do... {Path.Combine(Dokumenty, "lista.xls")}", Wyjscie.ToString());

            Stuknij("Wyślij plik");
            Stuknij("Wyślij na maila");
            Stuknij(AppResources.ButtonAnuluj);
            // Cancelling the mail popup composes nothing.
            Assert.DoesNotContain("[e-mail]", Wyjscie.ToString());
            Stuknij("Wyślij plik");
            Stuknij("Wyślij na maila");
            Wpisz("ola@firma.example");
            // A double tap: the second one comes before the popup closes and changes nothing.
            var wyslij = Znajdz("Wyślij");
            Telefon.Wykonaj(() => { wyslij.Akcja(null); wyslij.Akcja(null); });
            // Both Akcja calls run in one Wykonaj, and no alert is left behind.
            Assert.Null(Alert);
            Assert.Contains("[e-mail] do: ola@firma.example", Wyjscie.ToString());
        }
    }
}
