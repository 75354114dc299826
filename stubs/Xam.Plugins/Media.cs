// Stand-in for Plugin.Media (Xam.Plugin.Media): camera and gallery give a fresh copy, in the temp
// folder, of the file named by the setting NORLETRO_PHOTO (photo or video); without it the user
// cancelled (null). The options are taken as given; the file is not resized or compressed.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Small,
        Medium,
        Large,
        Full
    }

    public enum CameraDevice
    {
        Rear
    }

    public enum VideoQuality
    {
        Medium
    }

    public class StoreCameraMediaOptions
    {
        public string Name { get; set; }

        public PhotoSize PhotoSize { get; set; }

        public int CompressionQuality { get; set; }

        public int CustomPhotoSize { get; set; }

        public bool RotateImage { get; set; }

        public bool SaveMetaData { get; set; }

        public CameraDevice DefaultCamera { get; set; }
    }

    public class StoreVideoOptions : StoreCameraMediaOptions
    {
        public string Directory { get; set; }

        public TimeSpan DesiredLength { get; set; }

        public VideoQuality Quality { get; set; }
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }

        public int CompressionQuality { get; set; }

        public int CustomPhotoSize { get; set; }

        public bool RotateImage { get; set; }

        public bool SaveMetaData { get; set; }
    }

    public class MediaFile : IDisposable
    {
        internal MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream()
        {
            return File.OpenRead(Path);
        }

        // Nothing is held open: each GetStream opens the file anew.
        public void Dispose()
        {
        }
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static MediaImplementation Current { get; } = new MediaImplementation();
    }

    public class MediaImplementation
    {
        /// <summary>
        /// Always true here, whatever the machine has, while the plugin reports whether the device
        /// actually has a camera and can take or pick photos.
        /// </summary>
        public bool IsCameraAvailable => true;

        public bool IsTakePhotoSupported => true;

        public bool IsPickPhotoSupported => true;

        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            return Task.FromResult(Capture());
        }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options)
        {
            return Task.FromResult(Capture());
        }

        public Task<MediaFile> TakeVideoAsync(StoreVideoOptions options)
        {
            return Task.FromResult(Capture());
        }

        private static MediaFile Capture()
        {
            var source = Environment.GetEnvironmentVariable("NORLETRO_PHOTO");
            if (string.IsNullOrEmpty(source))
            {
                return null;
            }
            var folder = Path.Combine(Path.GetTempPath(), "NorleTro");
            var path = Path.Combine(folder, Guid.NewGuid().ToString("N") + Path.GetExtension(source));
            Directory.CreateDirectory(folder);
            File.Copy(source, path);
            return new MediaFile(path);
        }
    }
}
