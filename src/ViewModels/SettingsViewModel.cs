/*
 * Holds the editable database connection settings for a settings screen and loads them from app
 * preferences and the platform's secure storage when it is constructed. Each change to a
 * connection field calls a preview builder, which redraws the connection string with the password
 * masked. The test command builds the real string, password included, and passes it to
 * DatabaseService. The save command writes every field back to storage and navigates one level
 * back. Both commands first require a non-blank host and database name, and they report outcomes
 * through alert dialogs.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TicketScanner.Services;
using System.Collections.ObjectModel;

namespace TicketScanner.ViewModels { 

public partial class SettingsViewModel : ObservableObject
{
    /// <summary>
    /// Injected through the constructor and used only to try a connection string; settings are
    /// never stored through it.
    /// </summary>
    private readonly DatabaseService _databaseService;

    [ObservableProperty]
    private string _serverHost = "192.168.0.11";

    [ObservableProperty]
    private string _port = "5432";

    [ObservableProperty]
    private string _databaseName = "tickets01";

    [ObservableProperty]
    private string _username = "postgres";

    [ObservableProperty]
    private string _password = "postgres";

    /// <summary>
    /// Holds one of the SslModes strings, which is written as-is into the SSL Mode key of both the
    /// preview and the real connection string.
    /// </summary>
    [ObservableProperty]
    private string _selectedSslMode = "Prefer";

    [ObservableProperty]
    private string _connectionStringPreview = "";

    [ObservableProperty]
    private string _statusMessage = "";

    [ObservableProperty]
    private Microsoft.Maui.Graphics.Color _statusColor = Microsoft.Maui.Graphics.Colors.Green;

    /// <summary>
    /// Not part of the connection string, so changing it does not refresh the preview; it is only
    /// loaded and saved.
    /// </summary>
    [ObservableProperty]
    private bool _continuousScanning;

    [ObservableProperty]
    private bool _isStatusVisible;

    public ObservableCollection<string> SslModes { get; } = new()
    {
        "Disable",
        "Prefer",
        "Require"
    };

    public SettingsViewModel(DatabaseService databaseService)
    {
        _databaseService = databaseService;
        // LoadSettings assigns through the generated properties, so changed values already refresh
        // the preview; the explicit call below still covers the case where every stored value
        // equals its field initializer, since unchanged values raise no change callback.
        LoadSettings();
        UpdateConnectionStringPreview();
    }

    private void UpdateConnectionStringPreview()
    {
        // Only whether a password exists is shown: a four-letter and a twenty-letter password both
        // appear as four asterisks, and an empty one leaves the Password key blank.
        var maskedPassword = string.IsNullOrEmpty(Password) ? "" : "****";
        ConnectionStringPreview = $"Host={ServerHost};Port={Port};Database={DatabaseName};Username={Username};Password={maskedPassword};SSL Mode={SelectedSslMode};";
    }

    [RelayCommand]
    private async Task TestConnectionAsync()
    {
        // Only host and database name are checked; a blank port or username still goes on to the
        // connection attempt.
        if (string.IsNullOrWhiteSpace(ServerHost) || string.IsNullOrWhiteSpace(DatabaseName))
        {
            await Microsoft.Maui.Controls.Application.Current!.MainPage.DisplayAlert("Error", "Please fill in Server Host and Database Name", "OK");
            return;
        }

        try
        {
            var connectionString = BuildConnectionString();
            // A false result and a thrown exception both end in an alert that differs only in
            // title and text; neither changes any property of this view model.
            var success = await _databaseService.TestConnectionAsync(connectionString);

            if (success)
            {
                await Microsoft.Maui.Controls.Application.Current!.MainPage.DisplayAlert("Success", "✓ Connection Successful!", "OK");
            }
            else
            {
                await Microsoft.Maui.Controls.Application.Current!.MainPage.DisplayAlert("Failed", "✗ Connection Failed", "OK");
            }
        }
        catch (Exception ex)
        {
            await Microsoft.Maui.Controls.Application.Current!.MainPage.DisplayAlert("Error", $"✗ Error: {ex.Message}", "OK");
        }
    }

   [RelayCommand]
private async Task SaveSettingsAsync()
{
    if (string.IsNullOrWhiteSpace(ServerHost) || string.IsNullOrWhiteSpace(DatabaseName))
    {
        await Microsoft.Maui.Controls.Application.Current!.MainPage.DisplayAlert("Error", "Please fill in Server Host and Database Name", "OK");
        return;
    }

    try
    {
        // Writes happen one at a time, so an exception partway through leaves earlier keys saved
        // and later ones unchanged, and it skips navigation.
        Microsoft.Maui.Storage.Preferences.Set("db_host", ServerHost);
        Microsoft.Maui.Storage.Preferences.Set("db_port", Port);
        Microsoft.Maui.Storage.Preferences.Set("db_name", DatabaseName);
        Microsoft.Maui.Storage.Preferences.Set("db_username", Username);
        // The password goes to the platform's secure storage; a plain copy saved earlier is removed.
        await Microsoft.Maui.Storage.SecureStorage.Default.SetAsync("db_password", Password);
        Microsoft.Maui.Storage.Preferences.Remove("db_password");
        Microsoft.Maui.Storage.Preferences.Set("db_ssl_mode", SelectedSslMode);
        Microsoft.Maui.Storage.Preferences.Set("continuous_scanning", ContinuousScanning);

        await Microsoft.Maui.Controls.Application.Current!.MainPage.DisplayAlert("Success", "Settings saved OK", "OK");
        // Runs only after the user dismisses the success alert, because the DisplayAlert task
        // completes on dismissal.
        await Microsoft.Maui.Controls.Shell.Current.GoToAsync("..");
    }
    catch (Exception ex)
    {
        await Microsoft.Maui.Controls.Application.Current!.MainPage.DisplayAlert("Error", $"Error saving: {ex.Message}", "OK");
    }
}

    private void LoadSettings()
    {
        ServerHost = Microsoft.Maui.Storage.Preferences.Get("db_host", "192.168.0.11");
        Port = Microsoft.Maui.Storage.Preferences.Get("db_port", "5432");
        DatabaseName = Microsoft.Maui.Storage.Preferences.Get("db_name", "tickets01");
        Username = Microsoft.Maui.Storage.Preferences.Get("db_username", "postgres");
        // Blocks on the secure storage task because a constructor cannot await; a missing entry
        // falls back to a default password.
        Password = Microsoft.Maui.Storage.SecureStorage.Default.GetAsync("db_password").GetAwaiter().GetResult() ?? "postgres";
        SelectedSslMode = Microsoft.Maui.Storage.Preferences.Get("db_ssl_mode", "Prefer");
        ContinuousScanning = Microsoft.Maui.Storage.Preferences.Get("continuous_scanning", false);
    }

    private string BuildConnectionString()
    {
        return $"Host={ServerHost};Port={Port};Database={DatabaseName};Username={Username};Password={Password};SSL Mode={SelectedSslMode};";
    }

    /// <summary>
    /// Sets the three status properties together so a bound view can show text in the chosen color;
    /// being async void, it returns to its caller at the delay, and the hiding runs later on its
    /// own.
    /// </summary>
    private async void ShowStatus(string message, Microsoft.Maui.Graphics.Color color)
    {
        StatusMessage = message;
        StatusColor = color;
        IsStatusVisible = true;

        // Auto-hide after 3 seconds
        await Task.Delay(3000);
        IsStatusVisible = false;
    }

    /// <summary>
    /// These generated change hooks refresh the preview, and the toolkit calls them only when the
    /// new value differs from the old one.
    /// </summary>
    partial void OnServerHostChanged(string value) => UpdateConnectionStringPreview();
    partial void OnPortChanged(string value) => UpdateConnectionStringPreview();
    partial void OnDatabaseNameChanged(string value) => UpdateConnectionStringPreview();
    partial void OnUsernameChanged(string value) => UpdateConnectionStringPreview();
    partial void OnPasswordChanged(string value) => UpdateConnectionStringPreview();
    partial void OnSelectedSslModeChanged(string value) => UpdateConnectionStringPreview();
}
}
