namespace TicketScanner.Services.Platform
{
    /// <summary>
    /// Interfejs pobierającyw  dodatkowe informacje na temat aplikacji android
    /// </summary>
    public interface IApplicationService
    {
        /// <summary>
        /// Exposed read-only; callers can only query the version, never set it.
        /// </summary>
        string Version { get; }           //wersja aplikacji
    }
}
