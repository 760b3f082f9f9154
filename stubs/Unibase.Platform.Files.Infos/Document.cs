// Stand-in for the Bizgaze/Unibase platform: a saved document and its files (unibase_documents, unibase_documentfiles).
using System.Collections.Generic;

namespace Unibase.Platform.Files.Infos
{
    public partial class Document
    {
        public long DocumentId { get; set; }
        public string DocumentName { get; set; }
        public long FormPropertyId { get; set; }
        public long FileProviderId { get; set; }
        public List<DocumentFile> DocumentFiles { get; set; } = new List<DocumentFile>();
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
    }
}
