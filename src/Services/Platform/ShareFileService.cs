/*
 * Hands mail and sharing to the Xamarin.Essentials composer and share sheet. Error and help
 * messages go to the fixed support address constant, each with its own subject. SendEmail attaches
 * a file for a given recipient and subject.
 */
using System.Collections.Generic;
using TicketScanner.Services.Platform;
using Xamarin.Essentials;

[assembly: Xamarin.Forms.Dependency(typeof(ShareFileService))]
namespace TicketScanner.Services.Platform
{
    public class ShareFileService : IShareFileService
    {
        /// <summary>
        /// Adres pomocy technicznej
        /// </summary>
        const string AdresPomocy = "pomoc@fentelor.example";

        public void SendEmailError(string text)
        {
            // The returned task is not awaited, so the method returns before the composer opens
            // and does not see its outcome.
            Email.ComposeAsync(new EmailMessage { Subject = "Ticket scanner: błąd", Body = text, To = new List<string> { AdresPomocy } });
        }

        public void SendEmailPomoc(string text)
        {
            Email.ComposeAsync(new EmailMessage { Subject = "Ticket scanner: pomoc", Body = text, To = new List<string> { AdresPomocy } });
        }

        /// <summary>
        /// The body is empty, and the file at filePath is the only attachment.
        /// </summary>
        public void SendEmail(string filePath, string emailAddress, string topic)
        {
            Email.ComposeAsync(new EmailMessage
            {
                Subject = topic,
                Body = string.Empty,
                To = new List<string> { emailAddress },
                Attachments = { new EmailAttachment(filePath) }
            });
        }

        public void ShareFile(string filePath)
        {
            Share.RequestAsync(new ShareFileRequest { Title = "Udostępnij do...", File = new Xamarin.Essentials.ShareFile(filePath) });
        }
    }
}
