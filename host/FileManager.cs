// What a platform project provides for the app's IFileManager: files under the user's local
// application data folder (on Linux $XDG_DATA_HOME, else ~/.local/share), in DravaRex/.
using System;
using System.IO;
using DravaRex.Services;

namespace DravaRex.Host
{
    public class FileManager : IFileManager
    {
        public string GetLocalFilePath(string fileName, string folderName)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "DravaRex", folderName);
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, fileName);
        }

        public bool IsLocalFileExists(string path)
        {
            return File.Exists(path);
        }
    }
}
