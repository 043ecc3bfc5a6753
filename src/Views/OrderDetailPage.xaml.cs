/*
 * MAUI page that loads its XAML layout, then binds it to the given order view model.
 */
namespace TicketScanner.Views;

public partial class OrderDetailPage : global::Microsoft.Maui.Controls.ContentPage
{
    public OrderDetailPage(TicketScanner.ViewModels.OrderDetailViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
