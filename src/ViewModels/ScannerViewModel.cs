/*
 * Runs the path from a scan to an order. ProcessQrCodeAsync turns scanned QR text into an order
 * number through QrCodeService, loads that order's tickets through DatabaseService, and fills the
 * order fields and LineItems. Each LineItemViewModel gets this object as its parent. The
 * ILineItemParent methods then store collect, reset, reject and note changes, update an item only
 * when the database call returns true, and report exceptions through ScanStatus. ResetScanner
 * clears the order and returns to scanning, either after a failed lookup or when the order is
 * closed.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TicketScanner.Services;
using TicketScanner.Models;

namespace TicketScanner.ViewModels;

public partial class ScannerViewModel : ObservableObject, ILineItemParent
{
    private readonly DatabaseService _databaseService;
    private readonly QrCodeService _qrCodeService;

    [ObservableProperty]
    private bool isScanning = true;

    [ObservableProperty]
    private bool isTicketVisible = false;

    [ObservableProperty]
    private string scanStatus = "Ready to scan";

    // Order properties
    [ObservableProperty]
    private string orderNumber = string.Empty;

    [ObservableProperty]
    private string customerName = string.Empty;

    [ObservableProperty]
    private string customerEmail = string.Empty;

    [ObservableProperty]
    private ObservableCollection<LineItemViewModel> lineItems = new();

    [ObservableProperty]
    private bool isProcessing = false;

    public ScannerViewModel(DatabaseService databaseService, QrCodeService qrCodeService)
    {
        _databaseService = databaseService;
        _qrCodeService = qrCodeService;
    }

    public async Task ProcessQrCodeAsync(string qrContent)
    {
        // IsProcessing guards against re-entry: scans that arrive while one is being handled are
        // dropped, and the finally block clears it on every path, including the early returns.
        if (IsProcessing)
            return;

        IsProcessing = true;
        IsScanning = false;

        try
        {
            // Extract order number from QR code
            var orderNum = _qrCodeService.ExtractOrderNumber(qrContent);

            if (string.IsNullOrEmpty(orderNum))
            {
                ScanStatus = "Invalid QR Code - Order ID not found";
                // The message stays visible for two seconds before the scanner resets.
                await Task.Delay(2000);
                ResetScanner();
                return;
            }

            ScanStatus = $"Looking up Order #{orderNum}...";

            // Look up tickets by order number
            var tickets = await _databaseService.GetTicketsByOrderNumberAsync(orderNum);

            if (tickets == null || tickets.Count == 0)
            {
                ScanStatus = $"Order #{orderNum} not found in database";
                await Task.Delay(2000);
                ResetScanner();
                return;
            }

            // Populate UI with order and line items
            OrderNumber = orderNum;
            // Customer details come from the first ticket only, while every ticket found under the
            // order becomes one line item.
            CustomerName = tickets[0].Name;
            CustomerEmail = tickets[0].Email;
            // Clearing keeps the same collection instance, so existing bindings to LineItems stay
            // attached.
            LineItems.Clear();

            foreach (var ticket in tickets)
            {
                LineItems.Add(new LineItemViewModel(ticket, this));
            }

            IsTicketVisible = true;
            ScanStatus = $"Order #{orderNum} - {LineItems.Count} item(s)";
        }
        catch (Exception ex)
        {
            // An exception's message stays for three seconds, longer than the two used for lookup
            // failures, and then the scanner resets.
            ScanStatus = $"Error: {ex.Message}";
            await Task.Delay(3000);
            ResetScanner();
        }
        finally
        {
            IsProcessing = false;
        }
    }

    public async Task CollectLineItemAsync(LineItemViewModel lineItem, string notes)
    {
        try
        {
            // The item changes only when the database reports success; on false or an exception it
            // keeps its old Status and Notes.
            if (await _databaseService.CollectTicketAsync(lineItem.Id, notes))
            {
                lineItem.Status = "Collected";
                // The time is the device's local time, not a value read back from the database.
                lineItem.CollectedAt = DateTime.Now;
                lineItem.Notes = notes;
            }
        }
        catch (Exception ex)
        {
            ScanStatus = $"Error: {ex.Message}";
        }
    }

    public async Task ResetLineItemAsync(LineItemViewModel lineItem, string notes)
    {
        try
        {
            if (await _databaseService.ResetTicketAsync(lineItem.Id, notes))
            {
                lineItem.Status = "Active";
                // Resetting clears the collection time, while rejection below leaves CollectedAt
                // as it was.
                lineItem.CollectedAt = null;
                lineItem.Notes = notes;
            }
        }
        catch (Exception ex)
        {
            ScanStatus = $"Error: {ex.Message}";
        }
    }

    public async Task RejectLineItemAsync(LineItemViewModel lineItem, string notes)
    {
        try
        {
            if (await _databaseService.RejectTicketAsync(lineItem.Id, notes))
            {
                lineItem.Status = "Rejected";
                lineItem.Notes = notes;
            }
        }
        catch (Exception ex)
        {
            ScanStatus = $"Error: {ex.Message}";
        }
    }

    public async Task SaveNotesAsync(LineItemViewModel lineItem, string notes)
    {
        try
        {
            if (await _databaseService.UpdateTicketNotesAsync(lineItem.Id, notes))
            {
                lineItem.Notes = notes;
            }
        }
        catch (Exception ex)
        {
            ScanStatus = $"Error: {ex.Message}";
        }
    }

    [RelayCommand]
    private async Task CloseOrderAsync()
    {
        // Simple reset - just go back to scanner
        await Task.Delay(500);
        // Waits half a second before clearing the order view.
        ResetScanner();
    }

    /// <summary>
    /// Puts the page back in its starting state: hides the order, empties its fields and items, and
    /// turns scanning back on.
    /// </summary>
    private void ResetScanner()
    {
        IsTicketVisible = false;
        OrderNumber = string.Empty;
        CustomerName = string.Empty;
        CustomerEmail = string.Empty;
        LineItems.Clear();
        IsScanning = true;
        ScanStatus = "Ready to scan";
        OnPropertyChanged(nameof(IsScanning));
    }
}
