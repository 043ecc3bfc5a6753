/*
 * Builds the application root: creates the shared view-model locator, registers the scan-result
 * colours as keyed resources, wraps MainPage in a NavigationPage and gives that page's INavigation
 * to the navigation service. Locator is set first because page constructors, such as SkanerPage's,
 * read App.Locator.
 */
using GalaSoft.MvvmLight.Ioc;
using TicketScanner.Services.Navigation;
using TicketScanner.ViewModels;
using Xamarin.Forms;

namespace TicketScanner
{
    public class App : Application
    {
        public static ViewModelLocator Locator { get; private set; }

        public App()
        {
            Locator = new ViewModelLocator();

            // Kolory wyniku skanowania
            Resources = new ResourceDictionary
            {
                { "ScannedColor", Color.FromHex("#FFA500") },
                { "CorrectColor", Color.FromHex("#4CAF50") },
                { "InvalidColor", Color.FromHex("#F44336") }
            };

            var nawigacja = new NavigationPage(new Views.MainPage());
            SimpleIoc.Default.GetInstance<INavigationService>().Navigation = nawigacja.Navigation;
            MainPage = nawigacja;
        }
    }
}
