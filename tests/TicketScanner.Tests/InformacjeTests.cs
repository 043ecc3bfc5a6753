/*
 * Walks the menu's information tiles: help, the two advert pages and the Windows warehouse page.
 * Each must open its page, and its back tap must return to MainPage. The other tests check the
 * help mail, which carries device and program versions, and the error mail built from an escaped
 * exception, both read from console output.
 */
using System;
using Host;
using Xamarin.Forms;
using Xunit;

namespace TicketScanner.Tests
{
    public class InformacjeTests : TestAplikacji
    {
        [Fact]
        public void InfoPages_OpenFromTheMenuAndGoBack()
        {
            Stuknij("Pomoc");
            Assert.IsType<Views.PomocPage>(Strona);
            Assert.Contains(AppResources.LabelJesliMaszJakisProblem, TekstEkranu);
            Stuknij("[dotknij] " + AppResources.LabelPomoc);
            Assert.IsType<Views.MainPage>(Strona);

            Stuknij("Magazyn dla Androida");
            Assert.IsType<Views.SelvarioWarehouseReklamaPage>(Strona);
            Stuknij("[dotknij]");
            Assert.IsType<Views.MainPage>(Strona);

            Stuknij("[dotknij] " + AppResources.LabelSelvarioScanner);
            Assert.IsType<Views.SelvarioScannerReklamaPage>(Strona);
            Assert.Contains(AppResources.LabelSelvarioScannerReklamaTekst2, TekstEkranu);
            Stuknij("[dotknij]");
            Assert.IsType<Views.MainPage>(Strona);

            // This page is reached by running the Main view model's command on the phone, with a
            // fresh StackLayout as its parameter.
            Telefon.Wykonaj(() => App.Locator.Main.MagazynDlaWindowsCommand.Execute(new StackLayout()));
            Assert.IsType<Views.MagazynowyDlaWindowsPage>(Strona);
            Stuknij("www.fentelor.example");
            Assert.Contains("[przeglądarka] http://www.fentelor.example/", Wyjscie.ToString());
            Stuknij("[dotknij] SelvaRio free scanner");
            Assert.IsType<Views.MainPage>(Strona);
        }

        [Fact]
        public void WriteToUs_ComposesTheHelpMailWithDeviceAndProgramVersions()
        {
            Stuknij("Pomoc");
            Stuknij(AppResources.ButtonNapiszDoNas);

            string mail = Wyjscie.ToString();
            Assert.Contains("[e-mail] do: pomoc@fentelor.example", mail);
            // On the headless phone, the model line reports the machine name.
            Assert.Contains($"model: {Environment.MachineName}", mail);
            Assert.Contains("wersja systemu: ", mail);
            Assert.Contains("wersja aplikacji: 1.0.0", mail);
        }

        [Fact]
        public void EscapedException_EndsInTheAlertAndTheErrorMail()
        {
            // An exception thrown inside Wykonaj reaches the program's handler, which shows the
            // alert. Answering yes composes the error mail, with the exception text as its body.
            Telefon.Wykonaj(() => throw new InvalidOperationException("awaria testowa"));

            Assert.Equal(AppResources.KomunikatUpsCosPoszloNieTak, Alert.Message);
            Odpowiedz(true);
            Assert.Contains("[e-mail] do: pomoc@fentelor.example; temat: Ticket scanner: błąd; treść: System.InvalidOperationException: awaria testowa", Wyjscie.ToString());
        }
    }
}
