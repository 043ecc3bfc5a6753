namespace TicketScanner.Services.Platform
{
    /// <summary>
    /// Interfejs ukrywający klawiaturę
    /// </summary>
    public interface IKeyboardService
    {
        /// <summary>
        /// Takes no arguments and returns nothing, so callers cannot tell whether a keyboard was
        /// shown.
        /// </summary>
        void HideKeyboard();
    }
}
