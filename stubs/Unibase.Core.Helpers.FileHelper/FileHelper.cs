// Stand-in for the Bizgaze/Unibase platform: reads a file kept under the data folder ("~/_files/..." or "_files/...") as base64.
// The class lives in this namespace because Unibase.Core.Helpers cannot hold both a class and a namespace named FileHelper.
using System;
using System.IO;
using Unibase.Data;
using FileInfo = Unibase.Core.Helpers.FileHelper.Object.FileInfo;

namespace Unibase.Core.Helpers.FileHelper
{
    public partial class FileHelper : IFileHelper
    {
        // The file's bytes as base64 and its type (its extension); FileData null where there is no such file.
        public FileInfo GetBase64(string filePath)
        {
            var info = new FileInfo { FilePath = filePath };
            if (string.IsNullOrWhiteSpace(filePath))
                return info;
            var path = FullPath(filePath);
            info.FileType = Path.GetExtension(path).TrimStart('.');
            if (File.Exists(path))
                info.FileData = Convert.ToBase64String(File.ReadAllBytes(path));
            return info;
        }

        private static string FullPath(string filePath)
        {
            if (Path.IsPathRooted(filePath) && File.Exists(filePath))
                return filePath;
            var relative = filePath.Replace('\\', '/').TrimStart('~').TrimStart('/');
            return Path.Combine(UnibaseData.DataFolder, relative.Replace('/', Path.DirectorySeparatorChar));
        }
    }
}
