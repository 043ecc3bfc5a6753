/*
 * Checks the first screen: MainPage, each listed menu tile as an actionable line, and the version
 * label 1.0.0.
 */
using Xunit;

namespace TicketScanner.Tests
{
    public class StartTests : TestAplikacji
    {
        [Fact]
        public void Start_ShowsTheMenuWithVersionAndFullVersionTile()
        {
            Assert.IsType<Views.MainPage>(Strona);
            foreach (var kafelek in new[] { "Dodaj plik", "Skanuj plik", "Podgląd", "Pliki z kodami", "Wyślij plik", "Ustawienia", "Pełna wersja", "Pomoc", "Magazyn dla Androida", "Skaner" })
                Assert.Contains(Ekran, p => p.Akcja != null && p.Tekst.Contains(kafelek));
            Assert.Contains("Wersja\n1.0.0", TekstEkranu);
        }
    }
}
