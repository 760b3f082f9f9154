// Stand-in for the Bizgaze/Unibase platform: a file with its path, type and bytes (base64).
namespace Unibase.Core.Helpers.FileHelper.Object
{
    public partial class FileInfo
    {
        public string FilePath { get; set; }
        public string FileType { get; set; }
        public string FileData { get; set; }
    }
}
