// Stand-in for the Bizgaze/Unibase platform: a document to save, with its files and their bytes (a saved document's shape, and more).
using System.Collections.Generic;

namespace Unibase.Platform.Files.Requests
{
    public partial class Document : Infos.Document
    {
        public long RefId { get; set; }
        public List<DocumentFile> DocFiles { get; set; } = new List<DocumentFile>();
    }

    public partial class DocumentFile : Infos.DocumentFile
    {
        public long SourceFileId { get; set; }
        public byte[] FileData { get; set; }
    }
}
