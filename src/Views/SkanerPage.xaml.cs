/*
 * Binds the scanner page to the shared Skaner view model from App.Locator and forwards appearing,
 * disappearing and size changes to it, so the view model follows the page's lifecycle and layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TicketScanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SkanerPage : ContentPage
    {
        public SkanerPage()
        {
            InitializeComponent();
            BindingContext = App.Locator.Skaner;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            App.Locator.Skaner.OnViewAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            App.Locator.Skaner.OnViewDisappearing();
        }

        void Grid_SizeChanged(object sender, System.EventArgs e)
        {
            App.Locator.Skaner.GridSizeChangeCommand.Execute(null);
        }

        /// <summary>
        /// Rozmiar nałożenia potrzebny do rysowania linii rozpoznanego kodu
        /// </summary>
        void Overlay_SizeChanged(object sender, System.EventArgs e)
        {
            // Both sizes are copied on every change, so the view model always holds the overlay's
            // current layout size.
            App.Locator.Skaner.OverlayWidth = Overlay.Width;
            App.Locator.Skaner.OverlayHeight = Overlay.Height;
        }
    }
}
