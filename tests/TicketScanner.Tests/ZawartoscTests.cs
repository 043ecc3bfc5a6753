/*
 * Tests the contents page. Editing a scanned code stores it as not scanned. Deleting a code
 * shrinks the list. Hand entry takes codes one by one with Następny, refuses an empty one, and
 * ends with Zapisz i zamknij. At 30 codes, the purchase offer replaces the entry popup.
 */
using System.Linq;
using TicketScanner.Storage;
using Xunit;

namespace TicketScanner.Tests
{
    public class ZawartoscTests : TestAplikacji
    {
        /// <summary>
        /// A list from a text file whose contents page is on screen.
        /// </summary>
        void OtworzListe(params string[] kody)
        {
            DodajListe("lista", kody);
            WrocDoMenu();
            Stuknij("Podgląd");
            Assert.IsType<Views.ZawartoscPlikuPage>(Strona);
        }

        [Fact]
        public void EditingAScannedCode_ShowsAndStoresItAsNotScanned()
        {
            DodajListe("lista", "111", "222");
            WrocDoMenu();
            Stuknij("Skanuj plik");
            Stuknij("Skanuj");
            Host.Telefon.Skanuj("111");
            WrocDoMenu();
            Stuknij("Podgląd");
            // A scanned row shows " | " followed by its time, plus a ticked box.
            Assert.Contains("[dotknij] 111 | ", TekstEkranu);
            Assert.Contains("[x]", TekstEkranu);

            Stuknij("[dotknij] 111");
            Wpisz("119");
            Stuknij("Zatwierdź");

            // The edited code shows an empty box and no ticked box remains.
            Assert.Contains("[dotknij] 119\n119\n[ ]", TekstEkranu);
            Assert.DoesNotContain("[x]", TekstEkranu);
            WrocDoMenu();
            Stuknij("Pliki z kodami");
            // The files page confirms that the stored list is also unscanned.
            Assert.Contains("0 / 2", TekstEkranu);
        }

        [Fact]
        public void DeletingACode_RemovesItFromTheList()
        {
            OtworzListe("111", "222");

            // Index 0 is the delete icon of 111, the first row.
            Stuknij("ic_delete.png", 0);

            Assert.DoesNotContain("111", TekstEkranu);
            Assert.Contains("222", TekstEkranu);
            WrocDoMenu();
            Stuknij("Pliki z kodami");
            Assert.Contains("0 / 1", TekstEkranu);
        }

        [Fact]
        public void AddingByHand_WithNext_ThenSaveAndClose()
        {
            OtworzListe("111");

            Stuknij("Wprowadź kod kreskowy");
            Stuknij("Ręcznie");
            Wpisz("A1");
            Stuknij("Następny");
            // An empty code shows the no-data message. The popup stays open, so A2 can still be
            // typed.
            Wpisz("");
            Stuknij("Następny");
            Assert.Equal(AppResources.MessageBrakDanych, Alert.Message);
            Odpowiedz();
            Wpisz("A2");
            Stuknij("Zapisz i zamknij");

            // Save and close empties the popup stack.
            Assert.Empty(Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack);
            Assert.Contains("[dotknij] 111", TekstEkranu);
            Assert.Contains("[dotknij] A1", TekstEkranu);
            Assert.Contains("[dotknij] A2", TekstEkranu);
        }

        [Fact]
        public void AtTheFreeCap_ThePurchaseIsOfferedInsteadOfThePopup()
        {
            OtworzListe(Enumerable.Range(1, 30).Select(i => $"K{i}").ToArray());

            Stuknij("Wprowadź kod kreskowy");
            // 30 codes reach the free cap. Answering no leaves no popup open and the version free.
            Assert.Equal(AppResources.MessageOsignietoLimitWersjiFree, Alert.Message);
            Odpowiedz(false);

            Assert.Empty(Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack);
            Assert.False(StorageGlobal.PelnaWersja);
        }
    }
}
