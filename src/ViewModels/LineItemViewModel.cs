/*
 * Shows one ticket row of a scanned order and hands its actions to an ILineItemParent. The
 * constructor copies a Ticket's fields into observable properties. Each command passes
 * EditableNotes to the parent, which stores the change and, on success, writes Status and Notes
 * back onto this object. StatusColor and the Can* flags are computed from Status and get no
 * notifications of their own, so the commands raise them after the parent call returns.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Graphics;
using TicketScanner.Models;

namespace TicketScanner.ViewModels;

/// <summary>
/// Implemented by the owner of the line items; each call gets the item and the notes text to store
/// with the action.
/// </summary>
public interface ILineItemParent
{
    Task CollectLineItemAsync(LineItemViewModel lineItem, string notes);
    Task ResetLineItemAsync(LineItemViewModel lineItem, string notes);
    Task RejectLineItemAsync(LineItemViewModel lineItem, string notes);
    Task SaveNotesAsync(LineItemViewModel lineItem, string notes);
}

public partial class LineItemViewModel : ObservableObject
{
    private readonly ILineItemParent _parent;

    public int Id { get; set; }

    [ObservableProperty]
    private string item = string.Empty;

    [ObservableProperty]
    private int quantity;

    [ObservableProperty]
    private string status = string.Empty;

    [ObservableProperty]
    private DateTime? collectedAt;

    [ObservableProperty]
    private string notes = string.Empty;

    [ObservableProperty]
    private bool isEditingNotes = false;

    [ObservableProperty]
    private string editableNotes = string.Empty;

    public Color StatusColor
    {
        get
        {
            // The match ignores case, so "Collected" gives green, while a null or unrecognised
            // Status gives gray.
            return Status?.ToLower() switch
            {
                "collected" => Color.FromArgb("#4CAF50"),  // Green
                "active" => Color.FromArgb("#FF9800"),     // Orange
                "rejected" => Color.FromArgb("#F44336"),   // Red
                _ => Color.FromArgb("#999999")             // Gray
            };
        }
    }

    /// <summary>
    /// Example: "Collected" gives CanCollect false, CanReset true and CanReject true; "Active"
    /// gives true, false and true.
    /// </summary>
    public bool CanCollect => Status?.ToLower() != "collected";
    public bool CanReset => Status?.ToLower() == "collected";
    public bool CanReject => Status?.ToLower() != "rejected";
    public bool HasNotes => !string.IsNullOrWhiteSpace(Notes);
    public bool ShowNotesLabel => HasNotes && !IsEditingNotes;

    public LineItemViewModel(Ticket ticket, ILineItemParent parent)
    {
        _parent = parent;
        Id = ticket.Id;
        Item = ticket.Item;
        Quantity = ticket.Quantity;
        Status = ticket.Status;
        CollectedAt = ticket.CollectedAt;
        // A null ticket note becomes empty, and EditableNotes starts as a copy so editing begins
        // from the stored text.
        Notes = ticket.Notes ?? string.Empty;
        EditableNotes = Notes;
    }

    [RelayCommand]
    private async Task CollectAsync()
    {
        // The parent methods catch their own exceptions, so these notifications run even when the
        // update failed.
        await _parent.CollectLineItemAsync(this, EditableNotes);
        OnPropertyChanged(nameof(StatusColor));
        OnPropertyChanged(nameof(CanCollect));
        OnPropertyChanged(nameof(CanReset));
        OnPropertyChanged(nameof(CanReject));
    }

    [RelayCommand]
    private async Task ResetAsync()
    {
        await _parent.ResetLineItemAsync(this, EditableNotes);
        OnPropertyChanged(nameof(StatusColor));
        OnPropertyChanged(nameof(CanCollect));
        OnPropertyChanged(nameof(CanReset));
    }

    [RelayCommand]
    private async Task RejectAsync()
    {
        await _parent.RejectLineItemAsync(this, EditableNotes);
        OnPropertyChanged(nameof(StatusColor));
        OnPropertyChanged(nameof(CanCollect));
        OnPropertyChanged(nameof(CanReset));
        OnPropertyChanged(nameof(CanReject));
    }

    [RelayCommand]
    private async Task ToggleNotesEditAsync()
    {
        // Leaving edit mode saves first; the mode flips even if the save fails, and Notes then
        // keeps its old value.
        if (IsEditingNotes)
        {
            // Save notes when exiting edit mode
            await _parent.SaveNotesAsync(this, EditableNotes);
        }

        IsEditingNotes = !IsEditingNotes;
        OnPropertyChanged(nameof(ShowNotesLabel));
    }

    /// <summary>
    /// The generated Notes setter calls this hook; HasNotes and ShowNotesLabel derive from Notes
    /// and need their own notifications.
    /// </summary>
    partial void OnNotesChanged(string value)
    {
        OnPropertyChanged(nameof(HasNotes));
        OnPropertyChanged(nameof(ShowNotesLabel));
    }
}
