namespace DravaRex.Services
{
    /// <summary>
    /// Local files, implemented by each platform project and found through DependencyService.
    /// </summary>
    public interface IFileManager
    {
        string GetLocalFilePath(string fileName, string folderName);
        bool IsLocalFileExists(string path);
    }
}
