namespace TicketScanner.Services.Platform
{
    /// <summary>
    /// Interfejs wysyłający i udostępniający pliki
    /// </summary>
    public interface IShareFileService
    {
        /// <summary>
        /// Tworzy nowego maila z błędem w aplikacji
        /// </summary>
        /// <param name="text">Treść maila</param>
        void SendEmailError(string text);

        /// <summary>
        /// Tworzy nowego maila z pomocą o programie
        /// </summary>
        /// <param name="text">Treść maila</param>
        void SendEmailPomoc(string text);

        /// <summary>
        /// Tworzy nowego maila wysyłającego plik z podanym tematem i treścią
        /// </summary>
        /// <param name="filePath">Ścieżka pliku</param>
        /// <param name="emailAddress">Adres email</param>
        /// <param name="topic">Temat</param>
        void SendEmail(string filePath, string emailAddress, string topic);

        /// <summary>
        /// Udostępnia plik
        /// </summary>
        /// <param name="filePath">Ścieżka pliku</param>
        void ShareFile(string filePath);
    }
}
