/*
 * Gives feedback by writing the BEL control character to the console: Click always does so, Scan
 * only when the after-scan sound setting is on.
 */
using System;
using TicketScanner.Services.Platform;
using TicketScanner.Storage;

[assembly: Xamarin.Forms.Dependency(typeof(SoundsService))]
namespace TicketScanner.Services.Platform
{
    /// <summary>
    /// Dźwięki na dzwonku terminala
    /// </summary>
    public class SoundsService : ISoundsService
    {
        public void Click()
        {
            Console.Write('\a');
        }

        public void Scan()
        {
            if (StorageGlobal.Settings.DzwiekPoZeskanowaniu)
                Console.Write('\a');
        }
    }
}
