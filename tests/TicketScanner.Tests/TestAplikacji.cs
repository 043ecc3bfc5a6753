using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using Plugin.InAppBilling;
using TicketScanner;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

// The program keeps static state (SimpleIoc, Application.Current, settings, data base): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TicketScanner.Tests
{
    /// <summary>
    /// Each test starts the program on the headless phone from a clean data folder and drives it
    /// through its screen.
    /// </summary>
    public abstract class TestAplikacji
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "ticketscanner-" + Guid.NewGuid().ToString("N"));
        protected readonly StringWriter Wyjscie = new StringWriter();

        protected TestAplikacji()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Folder, "dane"));
            Environment.SetEnvironmentVariable("HOME", Path.Combine(Folder, "home"));
            Directory.CreateDirectory(Path.Combine(Folder, "home"));
            Console.SetOut(Wyjscie);
            CrossInAppBilling.Current.Purchases.Clear();
            Telefon.Uruchom();
        }

        protected static List<Pozycja> Ekran => Telefon.Ekran();
        protected static string TekstEkranu => string.Join("\n", Ekran.Select(p => p.Tekst));
        protected static Page Strona => Telefon.Strona;

        /// <summary>
        /// The numbered line (one with an action) that shows this text.
        /// </summary>
        protected static Pozycja Znajdz(string tekst, int ktory = 0) =>
            Ekran.Where(p => p.Akcja != null && p.Tekst.Contains(tekst)).ElementAt(ktory);

        protected static void Stuknij(string tekst, int ktory = 0) => Telefon.Stuknij(Znajdz(tekst, ktory));

        protected static void Wpisz(string tekst, int ktore = 0) =>
            Telefon.Stuknij(Ekran.Where(p => p.Element is Entry).ElementAt(ktore), tekst);

        protected static AlertArguments Alert => Telefon.Alerty.Count > 0 ? Telefon.Alerty.Peek() : null;

        protected static void Odpowiedz(bool tak = false) => Telefon.OdpowiedzNaAlert(tak);

        /// <summary>
        /// The next path the phone's file picker gets.
        /// </summary>
        protected static void WybierzPlik(string sciezka) => Console.SetIn(new StringReader(sciezka + "\n"));

        protected string ZapiszPlik(string nazwa, string tresc)
        {
            string sciezka = Path.Combine(Folder, nazwa);
            File.WriteAllText(sciezka, tresc);
            return sciezka;
        }

        /// <summary>
        /// Dodaj plik from the menu: name, then the source.
        /// </summary>
        protected static void DodajPlik(string nazwa, string zrodlo, string sciezka = null)
        {
            Stuknij("Dodaj plik");
            Wpisz(nazwa);
            Stuknij("Zatwierdź");
            if (sciezka != null)
                WybierzPlik(sciezka);
            Stuknij(zrodlo);
        }

        /// <summary>
        /// A list of codes made from a text file; the files page is on screen.
        /// </summary>
        protected void DodajListe(string nazwa, params string[] kody) =>
            DodajPlik(nazwa, "Z pliku", ZapiszPlik(nazwa + ".txt", string.Join("\r\n", kody)));

        /// <summary>
        /// The first switch after the label with this text.
        /// </summary>
        protected static void Przelacz(string etykieta)
        {
            var ekran = Ekran;
            int i = ekran.FindIndex(p => p.Tekst == etykieta);
            Telefon.Stuknij(ekran.Skip(i).First(p => p.Element is Switch));
        }

        protected static void WrocDoMenu()
        {
            for (int i = 0; i < 5 && !(Strona is Views.MainPage); i++)
                Telefon.Wstecz();
            Assert.IsType<Views.MainPage>(Strona);
        }
    }
}
