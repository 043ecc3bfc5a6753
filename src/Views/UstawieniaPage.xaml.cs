/*
 * Code-behind for a page whose bindings resolve against App.Locator.Ustawienia, set right after
 * InitializeComponent; the page passes its appearing and disappearing events to that view model's
 * OnViewAppearing and OnViewDisappearing, each after the base handler has run.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TicketScanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UstawieniaPage : ContentPage
    {
        public UstawieniaPage()
        {
            InitializeComponent();
            BindingContext = App.Locator.Ustawienia;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            App.Locator.Ustawienia.OnViewAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            App.Locator.Ustawienia.OnViewDisappearing();
        }
    }
}
