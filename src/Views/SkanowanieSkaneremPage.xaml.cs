using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TicketScanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SkanowanieSkaneremPage : ContentPage
    {
        /// <summary>
        /// Model widoku jest wspólny, więc pole zamkniętej strony też dostaje kod przez binding
        /// </summary>
        bool naEkranie;

        public SkanowanieSkaneremPage()
        {
            InitializeComponent();
            BindingContext = App.Locator.SkanowanieSkanerem;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            naEkranie = true;
            App.Locator.SkanowanieSkanerem.OnViewAppearing(Entry_Kod);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            naEkranie = false;
            App.Locator.SkanowanieSkanerem.OnViewDisappearing();
        }

        /// <summary>
        /// Skaner sprzętowy (klawiatura) wpisuje kod do pola
        /// </summary>
        void Entry_Kod_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (naEkranie)
                App.Locator.SkanowanieSkanerem.TextChangedCommand.Execute(e);
        }
    }
}
