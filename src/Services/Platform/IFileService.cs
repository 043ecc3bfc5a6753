namespace TicketScanner.Services.Platform
{
    /// <summary>
    /// Interfejs zwracający odpowienie pliki
    /// </summary>
    public interface IFileService
    {
        /// <summary>
        /// Read-only path handed to the database layer; callers cannot redirect it at runtime.
        /// </summary>
        string DbPath { get; }
    }
}
