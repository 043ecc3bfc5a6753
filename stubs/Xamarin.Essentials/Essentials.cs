// Stand-in for Xamarin.Essentials' phone parts (FilePicker, Permissions, Email, Share have no
// implementation off a phone): the picker asks for a path on the console, the mail composer and
// the share sheet print what they were given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted }

    public static class Permissions
    {
        public class BasePermission { }
        public class StorageRead : BasePermission { }

        /// <summary>
        /// Both calls answer Granted at once without asking, whereas on a phone they return the
        /// user's actual choice.
        /// </summary>
        public static Task<PermissionStatus> CheckStatusAsync<T>() where T : BasePermission, new() => Task.FromResult(PermissionStatus.Granted);
        public static Task<PermissionStatus> RequestAsync<T>() where T : BasePermission, new() => Task.FromResult(PermissionStatus.Granted);
    }

    public class FileBase
    {
        public FileBase(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
        public string FileName => Path.GetFileName(FullPath);
    }

    public class FileResult : FileBase
    {
        public FileResult(string fullPath) : base(fullPath) { }

        /// <summary>
        /// The path is whatever was typed, so File.OpenRead throws here for a path with no file,
        /// while a real picker hands back only files the user chose.
        /// </summary>
        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    public static class FilePicker
    {
        /// <summary>
        /// The phone's file picker: a path read from the console; an empty line cancels.
        /// </summary>
        public static Task<FileResult> PickAsync()
        {
            Console.WriteLine("Wybierz plik (ścieżka, pusta linia anuluje):");
            var sciezka = Console.ReadLine()?.Trim();
            return Task.FromResult(string.IsNullOrEmpty(sciezka) ? null : new FileResult(sciezka));
        }
    }

    public class EmailAttachment : FileBase
    {
        public EmailAttachment(string fullPath) : base(fullPath) { }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; } = new List<string>();
        public List<EmailAttachment> Attachments { get; set; } = new List<EmailAttachment>();
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            Console.WriteLine($"[e-mail] do: {string.Join(", ", message.To)}; temat: {message.Subject}; treść: {message.Body}");
            foreach (var zalacznik in message.Attachments)
                Console.WriteLine($"[e-mail] załącznik: {zalacznik.FullPath}");
            return Task.CompletedTask;
        }
    }

    public class ShareFile : FileBase
    {
        public ShareFile(string fullPath) : base(fullPath) { }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }
        public ShareFile File { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareFileRequest request)
        {
            Console.WriteLine($"[udostępnij] {request.Title} {request.File?.FullPath}");
            return Task.CompletedTask;
        }
    }
}
