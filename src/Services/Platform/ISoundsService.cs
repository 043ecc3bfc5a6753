namespace TicketScanner.Services.Platform
{
    /// <summary>
    /// Interfejs uruchamiający dźwięki w programie
    /// </summary>
    public interface ISoundsService
    {
        /// <summary>
        /// Odgrywa dźwięk Kliknięcia
        /// </summary>
        void Click();

        /// <summary>
        /// Odgrywa dźwięk Zeskanowania kodu
        /// </summary>
        void Scan();

    }
}
