/*
 * Gives the SQLite database path: a TicketScanner folder under local application data, created on
 * each access if missing, holding TicketScanner.db3. DatabaseService reads it every time it opens
 * a connection.
 */
using System;
using System.IO;
using TicketScanner.Services.Platform;

[assembly: Xamarin.Forms.Dependency(typeof(FileService))]
namespace TicketScanner.Services.Platform
{
    public class FileService : IFileService
    {
        public string DbPath
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "TicketScanner");
                Directory.CreateDirectory(folder);
                return Path.Combine(folder, "TicketScanner.db3");
            }
        }
    }
}
