/*
 * Shows every ticket in a list that can be narrowed by status, category and free-text search
 * together. LoadTicketsAsync fetches categories on the first load, copies each ticket into
 * AllTickets as a TicketDisplay, and then calls ApplyFilter. ApplyFilter rebuilds FilteredTickets
 * from AllTickets using CurrentFilter, SelectedCategory and SearchText. Choosing a status also
 * recolours the four filter buttons, picking a category refilters at once, and search refilters
 * only when its command runs. Opening a ticket navigates to the order-detail route with the
 * ticket's order number.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using Microsoft.Maui.Graphics;
using System.Linq;

namespace TicketScanner.ViewModels
{
    public class TicketDisplay
    {
        public int Id { get; set; }
        public string OrderNumber { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public string Item { get; set; } = string.Empty;
        public int Quantity { get; set; }
        public DateTime Date { get; set; }
        public string Status { get; set; } = string.Empty;
        public DateTime? CollectedAt { get; set; }
        public string Notes { get; set; } = string.Empty;
        public string Category { get; set; } = string.Empty;

        /// <summary>
        /// Status is lowercased before matching, so "Collected" and "COLLECTED" both map to the
        /// same colour. Any other status falls to grey. These hex values are the same ones Filter
        /// gives the selected status button.
        /// </summary>
        public Color StatusColor => Status.ToLower() switch
        {
            "collected" => Color.FromArgb("#4CAF50"),
            "active" => Color.FromArgb("#FF9800"),
            "rejected" => Color.FromArgb("#F44336"),
            _ => Color.FromArgb("#999999")
        };

        public TicketDisplay() { }

        public TicketDisplay(Models.Ticket ticket)
        {
            Id = ticket.Id;
            OrderNumber = ticket.OrderNumber;
            Name = ticket.Name;
            Email = ticket.Email;
            Item = ticket.Item;
            Quantity = ticket.Quantity;
            Date = ticket.Date;
            Status = ticket.Status;
            CollectedAt = ticket.CollectedAt;
            Notes = ticket.Notes;
            Category = ticket.Category;
        }
    }

    public partial class RecordsViewModel : ObservableObject
    {
        private readonly Services.DatabaseService _databaseService;

        [ObservableProperty]
        private ObservableCollection<TicketDisplay> allTickets = new();

        [ObservableProperty]
        private ObservableCollection<TicketDisplay> filteredTickets = new();

        [ObservableProperty]
        private string searchText = "";

        [ObservableProperty]
        private bool isRefreshing;

        /// <summary>
        /// Filter compares this exactly to choose button colours, but ApplyFilter compares it to
        /// ticket status ignoring case.
        /// </summary>
        [ObservableProperty]
        private string currentFilter = "All"; // All, Active, Collected, Rejected

        /// <summary>
        /// "All Categories" means no category filter. It must match the text that
        /// LoadCategoriesAsync adds and the check in ApplyFilter.
        /// </summary>
        [ObservableProperty]
        private string selectedCategory = "All Categories";

        [ObservableProperty]
        private ObservableCollection<string> categories = new();

        /// <summary>
        /// The starting colours match the starting CurrentFilter of "All".
        /// </summary>
        [ObservableProperty]
        private Color allButtonColor = Color.FromArgb("#9C27B0");

        [ObservableProperty]
        private Color activeButtonColor = Color.FromArgb("#999999");

        [ObservableProperty]
        private Color collectedButtonColor = Color.FromArgb("#999999");

        [ObservableProperty]
        private Color rejectedButtonColor = Color.FromArgb("#999999");

        public RecordsViewModel(Services.DatabaseService databaseService)
        {
            _databaseService = databaseService;
        }

        public async Task LoadTicketsAsync()
        {
            try
            {
                // IsRefreshing stays true for the whole load, and the finally block resets it even
                // when loading fails.
                IsRefreshing = true;
                
                // Load categories only if not already loaded
                if (Categories.Count == 0)
                {
                    await LoadCategoriesAsync();
                }

                // If this call throws, AllTickets and FilteredTickets keep their previous
                // contents.
                var tickets = await _databaseService.GetAllTicketsAsync();
                AllTickets.Clear();
                
                foreach (var ticket in tickets)
                {
                    AllTickets.Add(new TicketDisplay(ticket));
                }

                // Reuses the current status, category and search, so a reload keeps the user's
                // selections.
                ApplyFilter();
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error loading tickets: {ex.Message}");
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        private async Task LoadCategoriesAsync()
        {
            try
            {
                var categoriesList = await _databaseService.GetCategoriesAsync();
                Categories.Clear();
                
                // Add "All Categories" option
                Categories.Add("All Categories");
                
                // Add all categories from database
                foreach (var category in categoriesList)
                {
                    Categories.Add(category);
                }

                // The generated setter runs ApplyFilter only when the value actually changes. That
                // pass runs over the old AllTickets, and LoadTicketsAsync filters again after the
                // tickets load.
                SelectedCategory = "All Categories";
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error loading categories: {ex.Message}");
            }
        }

        [RelayCommand]
        private async Task RefreshAsync()
        {
            // Emptying Categories makes LoadTicketsAsync fetch them again. Because that fetch
            // resets SelectedCategory, a refresh also drops the chosen category.
            Categories.Clear();
            await LoadTicketsAsync();
        }

        [RelayCommand]
        private async Task SearchAsync()
        {
            ApplyFilter();
            // Filtering is synchronous. Awaiting a completed task only gives the method the async
            // shape the command uses.
            await Task.CompletedTask;
        }

        [RelayCommand]
        private void Filter(string filterType)
        {
            // filterType comes from the command parameter. Any value other than the four names
            // leaves every button grey, and ApplyFilter then keeps only tickets whose status
            // equals that value.
            CurrentFilter = filterType;
            
            // Update button colors
            AllButtonColor = filterType == "All" ? Color.FromArgb("#9C27B0") : Color.FromArgb("#999999");
            ActiveButtonColor = filterType == "Active" ? Color.FromArgb("#FF9800") : Color.FromArgb("#999999");
            CollectedButtonColor = filterType == "Collected" ? Color.FromArgb("#4CAF50") : Color.FromArgb("#999999");
            RejectedButtonColor = filterType == "Rejected" ? Color.FromArgb("#F44336") : Color.FromArgb("#999999");
            
            ApplyFilter();
        }

        partial void OnSelectedCategoryChanged(string value)
        {
            ApplyFilter();
        }

        /// <summary>
        /// The filters combine with AND. For example, CurrentFilter "Active", category "All
        /// Categories" and search " smith " keep only active tickets whose order number, name or
        /// email contains "smith", ignoring case.
        /// </summary>
        private void ApplyFilter()
        {
            var filtered = AllTickets.AsEnumerable();

            // Apply status filter
            if (CurrentFilter != "All")
            {
                filtered = filtered.Where(t => t.Status.Equals(CurrentFilter, StringComparison.OrdinalIgnoreCase));
            }

            // Apply category filter
            if (SelectedCategory != "All Categories")
            {
                filtered = filtered.Where(t => t.Category.Equals(SelectedCategory, StringComparison.OrdinalIgnoreCase));
            }

            // Apply search filter
            if (!string.IsNullOrWhiteSpace(SearchText))
            {
                // Trimming means surrounding spaces in the search box do not prevent a match.
                var searchTerm = SearchText.Trim();
                filtered = filtered.Where(t =>
                    t.OrderNumber.Contains(searchTerm, StringComparison.OrdinalIgnoreCase) ||
                    t.Name.Contains(searchTerm, StringComparison.OrdinalIgnoreCase) ||
                    t.Email.Equals(searchTerm, StringComparison.OrdinalIgnoreCase) ||
                    t.Email.Contains(searchTerm, StringComparison.OrdinalIgnoreCase)
                );
            }

            // The existing collection is emptied and refilled rather than replaced, so bindings
            // keep the same instance and get a change notification for each clear and add.
            FilteredTickets.Clear();
            foreach (var ticket in filtered)
            {
                FilteredTickets.Add(ticket);
            }
        }

        [RelayCommand]
        private async Task ViewOrderDetailsAsync(TicketDisplay ticket)
        {
            if (ticket != null)
            {
                // A null ticket is ignored. The orderNumber query value feeds
                // OrderDetailViewModel's QueryProperty, which starts that page's load.
                await Shell.Current.GoToAsync($"orderdetail?orderNumber={ticket.OrderNumber}");
            }
        }
    }
}
