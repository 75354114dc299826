namespace NorleTro.Services
{
    /// <summary>
    /// Device service that saves an image to the phone's pictures, its file name starting with
    /// the prefix.
    /// </summary>
    public interface IFileService
    {
        void SavePicture(string prefix, byte[] data);
    }
}
