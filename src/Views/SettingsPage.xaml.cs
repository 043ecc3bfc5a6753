/*
 * Settings page whose XAML binds to the injected view model.
 */
using TicketScanner.ViewModels;

namespace TicketScanner.Views;

public partial class SettingsPage : ContentPage
{
    public SettingsPage(SettingsViewModel viewModel)
    {
        InitializeComponent();
        // Set after InitializeComponent, once the XAML elements exist.
        BindingContext = viewModel;
    }
}
