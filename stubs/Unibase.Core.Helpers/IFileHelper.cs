// Stand-in for the Bizgaze/Unibase platform: reads the files that documents keep.
using Unibase.Core.Helpers.FileHelper.Object;

namespace Unibase.Core.Helpers
{
    public partial interface IFileHelper
    {
        FileInfo GetBase64(string filePath);
    }
}
