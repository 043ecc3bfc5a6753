/*
 * Code-behind for a page whose bindings resolve against App.Locator.ZawartoscPliku, set right
 * after InitializeComponent; the page passes its appearing and disappearing events to that view
 * model's OnViewAppearing and OnViewDisappearing, each after the base handler has run.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TicketScanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ZawartoscPlikuPage : ContentPage
    {
        public ZawartoscPlikuPage()
        {
            InitializeComponent();
            BindingContext = App.Locator.ZawartoscPliku;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            App.Locator.ZawartoscPliku.OnViewAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            App.Locator.ZawartoscPliku.OnViewDisappearing();
        }
    }
}
