// Stand-in for the Bizgaze/Unibase platform: a document to save, with its files and their bytes.
using System.Collections.Generic;

namespace Unibase.Platform.Files.Requests
{
    public partial class Document
    {
        public long DocumentId { get; set; }
        public string DocumentName { get; set; }
        public long RefId { get; set; }
        public long FormPropertyId { get; set; }
        public long FileProviderId { get; set; }
        public List<DocumentFile> DocFiles { get; set; } = new List<DocumentFile>();
    }

    public partial class DocumentFile
    {
        public long DocumentFileId { get; set; }
        public long DocumentId { get; set; }
        public string DocumentFileName { get; set; }
        public string DocumentFilePath { get; set; }
        public string FileType { get; set; }
        public string FileTitle { get; set; }
        public long DocumentTypeId { get; set; }
        public long FileProviderId { get; set; }
        public long SourceFileId { get; set; }
        public byte[] FileData { get; set; }
    }
}
