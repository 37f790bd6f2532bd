// Stand-in for Plugin.Media: the phone's camera and gallery both hand back the image file named by
// the environment variable PHOTO_FILE, and are unavailable when it is not set.
using Plugin.Media.Abstractions;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static MediaImplementation Current { get; } = new MediaImplementation();
    }

    public class MediaImplementation
    {
        static string PhotoFile => Environment.GetEnvironmentVariable("PHOTO_FILE");

        public bool IsCameraAvailable => File.Exists(PhotoFile ?? "");
        public bool IsTakePhotoSupported => IsCameraAvailable;
        public bool IsPickPhotoSupported => IsCameraAvailable;

        public Task<bool> Initialize() => Task.FromResult(true);

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => PickPhotoAsync();

        public Task<MediaFile> PickPhotoAsync() =>
            Task.FromResult(IsCameraAvailable ? new MediaFile(PhotoFile) : null);
    }
}

namespace Plugin.Media.Abstractions
{
    public class StoreCameraMediaOptions
    {
        public bool SaveToAlbum { get; set; }
        public string Directory { get; set; }
    }

    public class MediaFile
    {
        public string Path { get; }

        public MediaFile(string path)
        {
            Path = path;
        }

        public Stream GetStream() => File.OpenRead(Path);
    }
}
