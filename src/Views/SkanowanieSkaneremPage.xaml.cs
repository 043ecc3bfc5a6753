using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TicketScanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SkanowanieSkaneremPage : ContentPage
    {
        public SkanowanieSkaneremPage()
        {
            InitializeComponent();
            BindingContext = App.Locator.SkanowanieSkanerem;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            App.Locator.SkanowanieSkanerem.OnViewAppearing(Entry_Kod);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            App.Locator.SkanowanieSkanerem.OnViewDisappearing();
        }

        /// <summary>
        /// Skaner sprzętowy (klawiatura) wpisuje kod do pola
        /// </summary>
        void Entry_Kod_TextChanged(object sender, TextChangedEventArgs e)
        {
            App.Locator.SkanowanieSkanerem.TextChangedCommand.Execute(e);
        }
    }
}
