/*
 * Loads the tickets that share an order number once navigation supplies one, and offers per-ticket
 * actions that save a change through DatabaseService before copying it onto the matching
 * LineItemViewModel. Setting OrderNumber, which the "orderNumber" query parameter does, starts a
 * load that takes the customer fields from the first ticket and rebuilds LineItems. Each line item
 * is built with this object as its ILineItemParent. In every action the in-memory item changes
 * only when the database call reports success, and an exception is written to the console with the
 * item left as it was.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using TicketScanner.Services;

namespace TicketScanner.ViewModels
{
    [QueryProperty(nameof(OrderNumber), "orderNumber")]
    public partial class OrderDetailViewModel : ObservableObject, ILineItemParent
    {
        private readonly DatabaseService _databaseService;

        [ObservableProperty]
        private string orderNumber = string.Empty;

        [ObservableProperty]
        private string customerName = string.Empty;

        [ObservableProperty]
        private string customerEmail = string.Empty;

        [ObservableProperty]
        private ObservableCollection<LineItemViewModel> lineItems = new();

        public OrderDetailViewModel(DatabaseService databaseService)
        {
            _databaseService = databaseService;
        }

        /// <summary>
        /// Generated hook that runs when OrderNumber changes; a null or empty value skips the load.
        /// The task is discarded rather than awaited, and LoadOrderDetailsAsync catches its own
        /// errors.
        /// </summary>
        partial void OnOrderNumberChanged(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                _ = LoadOrderDetailsAsync();
            }
        }

        private async Task LoadOrderDetailsAsync()
        {
            try
            {
                var tickets = await _databaseService.GetTicketsByOrderNumberAsync(OrderNumber);
                
                // When no tickets match, the customer fields and LineItems keep whatever values
                // they already had.
                if (tickets != null && tickets.Count > 0)
                {
                    // Name and email come from the first ticket only.
                    CustomerName = tickets[0].Name;
                    CustomerEmail = tickets[0].Email;

                    // Clearing first means a reload replaces the earlier items instead of
                    // appending to them.
                    LineItems.Clear();
                    foreach (var ticket in tickets)
                    {
                        LineItems.Add(new LineItemViewModel(ticket, this));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error loading order: {ex.Message}");
            }
        }

        public async Task CollectLineItemAsync(LineItemViewModel lineItem, string notes)
        {
            try
            {
                var success = await _databaseService.CollectTicketAsync(lineItem.Id, notes);
                
                if (success)
                {
                    lineItem.Status = "Collected";
                    // The timestamp is the device's local time taken here, not a value read back
                    // from the database.
                    lineItem.CollectedAt = DateTime.Now;
                    lineItem.Notes = notes;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error: {ex.Message}");
            }
        }

        /// <summary>
        /// Clears CollectedAt along with setting the status to "Active", so the item no longer
        /// shows a collection time.
        /// </summary>
        public async Task ResetLineItemAsync(LineItemViewModel lineItem, string notes)
        {
            try
            {
                var success = await _databaseService.ResetTicketAsync(lineItem.Id, notes);
                
                if (success)
                {
                    lineItem.Status = "Active";
                    lineItem.CollectedAt = null;
                    lineItem.Notes = notes;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error: {ex.Message}");
            }
        }

        /// <summary>
        /// Unlike collect and reset, rejecting leaves CollectedAt unchanged.
        /// </summary>
        public async Task RejectLineItemAsync(LineItemViewModel lineItem, string notes)
        {
            try
            {
                var success = await _databaseService.RejectTicketAsync(lineItem.Id, notes);
                
                if (success)
                {
                    lineItem.Status = "Rejected";
                    lineItem.Notes = notes;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error: {ex.Message}");
            }
        }

        public async Task SaveNotesAsync(LineItemViewModel lineItem, string notes)
        {
            try
            {
                var success = await _databaseService.UpdateTicketNotesAsync(lineItem.Id, notes);
                
                if (success)
                {
                    lineItem.Notes = notes;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error: {ex.Message}");
            }
        }

        [RelayCommand]
        private async Task CloseAsync()
        {
            // ".." pops one level back in the Shell navigation stack.
            await Shell.Current.GoToAsync("..");
        }
    }
}
