/*
 * Drives the scanning screens. The camera page counts a code only after the on-screen trigger or
 * the volume key. Its viewfinder colour shows valid, invalid or already-scanned results, and it
 * blocks an immediate repeat. The same page checks codes from the contents page and adds codes up
 * to the free cap. When settings choose it, a hardware-scanner page checks typed codes instead.
 * Telefon.Skanuj hands a code to the camera view as a frame would.
 */
using System.Linq;
using Host;
using Xamarin.Forms;
using Xunit;

namespace TicketScanner.Tests
{
    public class SkanerTests : TestAplikacji
    {
        /// <summary>
        /// Colours come from the application's resource dictionary, so the asserts follow the
        /// program's own values.
        /// </summary>
        static Color Kolor(string nazwa) => (Color)Application.Current.Resources[nazwa];

        void OtworzSkaner(params string[] kody)
        {
            DodajListe("lista", kody);
            WrocDoMenu();
            Stuknij("Skanuj plik");
            Assert.IsType<Views.SkanerPage>(Strona);
        }

        /// <summary>
        /// The manual trigger, then a code shown to the camera.
        /// </summary>
        static void Zeskanuj(string kod)
        {
            Stuknij("[przycisk] Skanuj");
            Telefon.Skanuj(kod);
        }

        [Fact]
        public void CheckingByCamera_ValidInvalidAndAlreadyScanned()
        {
            OtworzSkaner("111", "222");
            Assert.Contains("0 / 2", TekstEkranu);

            Zeskanuj("111");
            Assert.Contains(AppResources.MessagePrawidlowy, TekstEkranu);
            Assert.Contains("1 / 2", TekstEkranu);
            Assert.Equal(Kolor("CorrectColor"), App.Locator.Skaner.WizjerColor);

            // A code missing from the list leaves the counter unchanged.
            Zeskanuj("999");
            Assert.Contains(AppResources.MessageNieprawidlowe, TekstEkranu);
            Assert.Contains("1 / 2", TekstEkranu);
            Assert.Equal(Kolor("InvalidColor"), App.Locator.Skaner.WizjerColor);

            // With 999 in between this is not a repeat in a row, so the duplicate block, which is
            // on by default, lets it reach the already-scanned result.
            Zeskanuj("111");
            Assert.Contains(AppResources.MessageJuzZeskanowany, TekstEkranu);
            Assert.Contains("1 / 2", TekstEkranu);
            Assert.Equal(Kolor("ScannedColor"), App.Locator.Skaner.WizjerColor);
        }

        [Fact]
        public void DuplicateBlock_RefusesTheSameCodeTwiceInARow()
        {
            OtworzSkaner("111", "222");

            Zeskanuj("111");
            // An immediate repeat is blocked. The label names the code, and the earlier valid
            // message stays.
            Zeskanuj("111");

            Assert.Contains($"{AppResources.LabelZablokowanoDuplikat}: 111", TekstEkranu);
            Assert.Contains(AppResources.MessagePrawidlowy, TekstEkranu);
        }

        [Fact]
        public void WithoutTrigger_TheCameraWaits_TheVolumeKeyTriggers()
        {
            OtworzSkaner("111");

            // Without the trigger, the shown code is not counted.
            Telefon.Skanuj("111");
            Assert.Contains("0 / 1", TekstEkranu);

            // The volume key acts as the trigger.
            Telefon.Glosnosc();
            Telefon.Skanuj("111");
            Assert.Contains("1 / 1", TekstEkranu);
        }

        [Fact]
        public void CheckingFromTheContentsPage_ReturnsToTheListWithTheScannedFlags()
        {
            DodajListe("lista", "111", "222");
            WrocDoMenu();
            Stuknij("Podgląd");
            Stuknij("[dotknij] Skanuj");

            Zeskanuj("222");
            Telefon.Wstecz();

            Assert.IsType<Views.ZawartoscPlikuPage>(Strona);
            // The unscanned 111 shows an empty box. The scanned 222 shows today's date in
            // dd-MM-yyyy.
            Assert.Contains("[dotknij] 111\n111\n[ ]", TekstEkranu);
            Assert.Contains("222\n" + System.DateTime.Now.ToString("dd-MM-yyyy"), TekstEkranu);
        }

        [Fact]
        public void AddingByCamera_AppendsCodesUpToTheFreeCap()
        {
            // 29 codes, one below the free cap of 30.
            DodajListe("lista", Enumerable.Range(1, 29).Select(i => $"K{i}").ToArray());
            WrocDoMenu();
            Stuknij("Podgląd");
            Stuknij("Wprowadź kod kreskowy");
            Stuknij("Skaner");
            Assert.IsType<Views.SkanerPage>(Strona);

            Zeskanuj("NOWY1");
            // The label shows 30 once NOWY1 is added.
            Assert.Contains("[dotknij] Skaner | 30", TekstEkranu);
            Zeskanuj("NOWY2");
            // The 31st code is refused with the free-limit message.
            Assert.Equal(AppResources.MessageOsignietoLimitWersjiFreeBezZakupu, Alert.Message);
            Odpowiedz();

            Telefon.Wstecz();
            Assert.IsType<Views.ZawartoscPlikuPage>(Strona);
            Assert.Contains("NOWY1", TekstEkranu);
            Assert.DoesNotContain("NOWY2", TekstEkranu);
        }

        /// <summary>
        /// A list, then these switches flipped in Ustawienia; the menu is on screen.
        /// </summary>
        void WlaczSkanerSprzetowy(params string[] przelaczniki)
        {
            DodajListe("lista", "111", "222");
            WrocDoMenu();
            Stuknij("Ustawienia");
            foreach (string etykieta in przelaczniki)
                Przelacz(etykieta);
            Telefon.Wstecz();
        }

        [Fact]
        public void HardwareScanner_ChosenInSettings_ChecksTypedCodes()
        {
            // The UzyjSkanera switch routes "Skanuj plik" to the hardware-scanner page.
            WlaczSkanerSprzetowy(AppResources.LabelUzyjSkanera);
            Stuknij("Skanuj plik");
            Assert.IsType<Views.SkanowanieSkaneremPage>(Strona);

            // Typing into the entry stands for the scanner's keyboard input.
            Wpisz("222");

            Assert.Contains(AppResources.MessagePrawidlowy, TekstEkranu);
            Assert.Contains("1 / 2", TekstEkranu);
            Assert.Equal(Kolor("CorrectColor"), App.Locator.SkanowanieSkanerem.KolorTla);
            // The field is cleared after each code. The appended newline lets the match hold when
            // the empty field is the last line.
            Assert.Contains("[pole] \n", TekstEkranu + "\n");

            Wpisz("333");
            Assert.Contains(AppResources.MessageNieprawidlowe, TekstEkranu);
        }

        [Fact]
        public void HardwareScanner_PagesClosedEarlier_TakeNoCode()
        {
            // Flipping the duplicate switch turns the default-on block off, so a repeated handling
            // of one code would not be silently blocked.
            WlaczSkanerSprzetowy(AppResources.LabelUzyjSkanera, AppResources.LabelBlokujDuplikaty);
            Stuknij("Skanuj plik");
            // This first page is opened and closed before the second one takes the code.
            Telefon.Wstecz();
            Stuknij("Skanuj plik");

            Wpisz("111");
            Assert.Contains(AppResources.MessagePrawidlowy, TekstEkranu);

            Telefon.Wstecz();
            Stuknij("Podgląd");
            Stuknij("Wprowadź kod kreskowy");
            Stuknij("Skaner");
            Assert.IsType<Views.SkanowanieSkaneremPage>(Strona);
            Wpisz("NEWX");
            Telefon.Wstecz();

            Assert.IsType<Views.ZawartoscPlikuPage>(Strona);
            // NEWX must be added exactly once, though an earlier hardware page was opened.
            Assert.Single(Ekran, p => p.Tekst.StartsWith("[dotknij] NEWX"));
        }
    }
}
