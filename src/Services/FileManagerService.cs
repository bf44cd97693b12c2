/*
 * Static pass-throughs to the platform IFileManager, looked up through DependencyService on every
 * call, that build a local file path and check whether a file exists.
 */
namespace DravaRex.Services
{
    using Xamarin.Forms;

    public class FileManagerService
    {
        public static string GetFilePath(string DataBaseName, string foldername)
        {
            return DependencyService.Get<IFileManager>().GetLocalFilePath(DataBaseName, foldername);
        }

        public static bool IsFileExists(string path)
        {
            return DependencyService.Get<IFileManager>().IsLocalFileExists(path);
        }
    }
}
