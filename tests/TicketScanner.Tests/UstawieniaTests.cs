/*
 * Tests settings and the full version. Changes are stored on leaving, survive a restart and set
 * the scanner's options. Wrong licence keys are refused. Buying from settings or the menu tile
 * ends in the store error, and restore reads purchases from CrossInAppBilling, which the base
 * constructor empties.
 */
using System;
using Host;
using Plugin.InAppBilling;
using TicketScanner.Storage;
using Xamarin.Forms;
using Xunit;

namespace TicketScanner.Tests
{
    public class UstawieniaTests : TestAplikacji
    {
        /// <summary>
        /// The first Picker on the settings screen is the scan interval.
        /// </summary>
        static Picker Odstep => (Picker)Ekran.Find(p => p.Element is Picker).Element;

        [Fact]
        public void Settings_AreSavedOnLeaving_SurviveARestart_AndRuleTheScanner()
        {
            Stuknij("Ustawienia");
            Przelacz(AppResources.LabelBlokujDuplikaty);
            Telefon.Stuknij(Ekran.Find(p => p.Element is Picker), "3");
            Wpisz(",");
            // Leaving the page is what stores the changes.
            Telefon.Wstecz();

            // The program restarts on the same data folder, so settings are read back from
            // storage.
            Telefon.Uruchom();
            Stuknij("Ustawienia");
            // The switch shows off, because flipping it turned the default-on block off.
            Assert.Contains($"{AppResources.LabelBlokujDuplikaty}\n[przełącznik] wył.", TekstEkranu);
            Assert.Equal(AppResources.Label3Sekundy, Odstep.SelectedItem);
            Assert.Contains("[pole] ,", TekstEkranu);
            // The "3" seconds choice becomes 3000 ms in the scanner options.
            Assert.Equal(3000, App.Locator.Skaner.OpcjeSkannera.DelayBetweenContinuousScans);
            Telefon.Wstecz();

            DodajListe("lista", "111");
            WrocDoMenu();
            Stuknij("Skanuj plik");
            Stuknij("[przycisk] Skanuj");
            Telefon.Skanuj("111");
            Stuknij("[przycisk] Skanuj");
            Telefon.Skanuj("111");
            // With the block off, the repeat reaches the already-scanned result instead of being
            // blocked.
            Assert.Contains(AppResources.MessageJuzZeskanowany, TekstEkranu);
        }

        [Theory]
        [InlineData("abc")]
        [InlineData("98765417")]
        [InlineData("98765418")]
        public void WrongLicenceKey_IsRefusedAndTheVersionStaysFree(string klucz)
        {
            Stuknij("Ustawienia");
            Stuknij(AppResources.ButtonOdblokujPelnaWersje);
            Wpisz(klucz);
            Stuknij("Zatwierdź");

            Assert.Equal(AppResources.MessageKluczNIeprawidlowy, Alert.Message);
            Odpowiedz();
            Assert.False(StorageGlobal.PelnaWersja);
            Assert.Contains(AppResources.ButtonOdblokujPelnaWersje, TekstEkranu);
        }

        [Fact]
        public void Buy_FromSettingsAndFromTheMenuTile_EndsInTheStoreMessage()
        {
            Stuknij("Ustawienia");
            Stuknij(AppResources.ButtonKupPelnaWersje);
            Assert.Equal(AppResources.MessageErrorSklep, Alert.Message);
            Odpowiedz();
            Telefon.Wstecz();

            Stuknij("Pełna wersja");
            Assert.Equal(AppResources.MessageErrorSklep, Alert.Message);
            Odpowiedz();
            Assert.Contains(Ekran, p => p.Akcja != null && p.Tekst.Contains("Pełna wersja"));
            Assert.False(StorageGlobal.PelnaWersja);
        }

        [Fact]
        public void Restore_WithNothingBought_SaysSo_AndABoughtVersionIsRestored()
        {
            Stuknij("Ustawienia");
            Stuknij(AppResources.ButtonRestoreFullVersion);
            Assert.Equal(AppResources.MessageNotPurchasedYet, Alert.Message);
            Odpowiedz();

            // A purchased item with this product id is what restore looks for.
            CrossInAppBilling.Current.Purchases.Add(new InAppBillingPurchase { ProductId = "ticketscannerfull", Id = "1", PurchaseToken = "t", State = PurchaseState.Purchased, TransactionDateUtc = DateTime.UtcNow });
            Stuknij(AppResources.ButtonRestoreFullVersion);

            Assert.StartsWith(AppResources.MessageJuzKupione, Alert.Message);
            Odpowiedz();
            Assert.True(StorageGlobal.PelnaWersja);
            // Once full, settings hide the buy button and the menu drops the full-version tile.
            Assert.DoesNotContain(AppResources.ButtonKupPelnaWersje, TekstEkranu);
            Telefon.Wstecz();
            Assert.DoesNotContain(Ekran, p => p.Tekst.Contains("Pełna wersja"));
        }
    }
}
