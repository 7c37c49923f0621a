// Stand-in for Xamarin.Essentials (not served here): the phone's services that ZentaVia calls, on a
// stand-in phone whose storage is the working folder. The host sets the position and the next picture
// (Geolocation.Position, MediaPicker.NextPhoto); Share and Browser say on standard error what they did.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        /// <summary>
        /// The working folder here, not the app's private cache.
        /// </summary>
        public static string CacheDirectory => Directory.GetCurrentDirectory();
    }

    public static class SecureStorage
    {
        /// <summary>
        /// Values are kept as plain JSON in the working folder here, not in the platform's key
        /// store.
        /// </summary>
        static string File => Path.Combine(FileSystem.CacheDirectory, "secure-storage.json");

        static Dictionary<string, string> Read() => System.IO.File.Exists(File)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File))
            : new Dictionary<string, string>();

        public static Task<string> GetAsync(string key) => Task.FromResult(Read().GetValueOrDefault(key));

        public static Task SetAsync(string key, string value)
        {
            var keys = Read();
            keys[key] = value ?? throw new ArgumentNullException(nameof(value));
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(keys));
            return Task.CompletedTask;
        }

        public static void RemoveAll() => System.IO.File.Delete(File);
    }

    public enum GeolocationAccuracy { Medium }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout) { }
    }

    public class Location
    {
        public Location(double latitude, double longitude) => (Latitude, Longitude) = (latitude, longitude);
        public double Latitude { get; }
        public double Longitude { get; }
        public double? Altitude { get; }
    }

    public static class Geolocation
    {
        /// <summary>Stand-in only: the position that the host has set; null when the phone has none.</summary>
        public static Location Position { get; set; }

        /// <summary>
        /// Ignores the request's accuracy and timeout and the token, and answers at once with
        /// whatever the host set.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken) => Task.FromResult(Position);
    }

    public class FileResult
    {
        readonly string fullPath;
        public FileResult(string fullPath) => this.fullPath = fullPath;
        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(System.IO.File.OpenRead(fullPath));
    }

    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }

    public static class MediaPicker
    {
        /// <summary>Stand-in only: the picture file that the camera or the gallery gives next; none is a cancel.</summary>
        public static string NextPhoto { get; set; }

        public static Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) => Take();
        public static Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null) => Take();

        static Task<FileResult> Take()
        {
            var photo = NextPhoto == null ? null : new FileResult(NextPhoto);
            NextPhoto = null;
            return Task.FromResult(photo);
        }
    }

    public class ShareFile
    {
        public ShareFile(string fullPath) => FullPath = fullPath;
        public string FullPath { get; }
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
            // Instead of opening the share sheet, copies the file into a shared folder under the
            // request's title.
            var shared = Path.Combine(Directory.CreateDirectory(Path.Combine(FileSystem.CacheDirectory, "shared")).FullName, request.Title);
            System.IO.File.Copy(request.File.FullPath, shared, true);
            Console.Error.WriteLine("[share] " + shared);
            return Task.CompletedTask;
        }
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri)
        {
            // Only logs the address; nothing is opened.
            Console.Error.WriteLine("[browser] " + uri);
            return Task.CompletedTask;
        }
    }
}
