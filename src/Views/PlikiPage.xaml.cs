/*
 * A Xamarin.Forms page bound to the shared Pliki view model from App.Locator, passing its
 * appearing and disappearing events on to that view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TicketScanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlikiPage : ContentPage
    {
        public PlikiPage()
        {
            InitializeComponent();
            BindingContext = App.Locator.Pliki;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            App.Locator.Pliki.OnViewAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            App.Locator.Pliki.OnViewDisappearing();
        }

        /// <summary>
        /// Clearing the selection removes the highlight and lets the same row be picked again; the
        /// null assignment raises this event once more.
        /// </summary>
        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }
    }
}
