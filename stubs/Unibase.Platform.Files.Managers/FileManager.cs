// Stand-in for the Bizgaze/Unibase platform: documents of records, their rows in the request's database and their bytes under the data folder.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Unibase.Data;
using Unibase.Platform.Data;
using Unibase.Platform.Forms.Managers;
using Unibase.Platform.Managers;
using DocumentInfo = Unibase.Platform.Files.Infos.Document;
using DocumentFileInfo = Unibase.Platform.Files.Infos.DocumentFile;
using DocumentRequest = Unibase.Platform.Files.Requests.Document;

namespace Unibase.Platform.Files.Managers
{
    public partial interface IFileManager : IManager
    {
        Task<ActionResponse<long>> SaveDocumentAsync(ActionRequest request, DocumentRequest document);
        Task<SelectResponse<List<DocumentInfo>>> GetDocumentsByRefIdAsync(SelectRequest request, long refId);
    }

    public partial class FileManager : BaseManager, IFileManager
    {
        // Saves the document (a new one, or the one whose id is given) and each of its files; a file's bytes are written to
        // _files/tenant{id}[.secondary]/{documentfileid}/{name} under the data folder, the path kept as "~/_files/...".
        public async Task<ActionResponse<long>> SaveDocumentAsync(ActionRequest request, DocumentRequest document)
        {
            if (document == null)
                return ActionResponse<long>.CreateErrorResponse("1", "No document");
            var documentId = (await FormManager.SaveRowAsync(request, "unibase_documents", "documentid", new Dictionary<string, object>
            {
                { "documentid", document.DocumentId },
                { "documentname", document.DocumentName },
                { "refid", document.RefId },
                { "formpropertyid", document.FormPropertyId },
                { "fileproviderid", document.FileProviderId }
            })).Result;
            foreach (var file in document.DocFiles ?? new List<Files.Requests.DocumentFile>())
                await SaveFileAsync(request, documentId, file);
            return ActionResponse<long>.CreateSuccessResponse("Document saved successfully", documentId);
        }

        // The documents saved for the record, each with its files; Result null where there are none.
        public async Task<SelectResponse<List<DocumentInfo>>> GetDocumentsByRefIdAsync(SelectRequest request, long refId)
        {
            var connection = GetConnection(request);
            var documents = UnibaseData.MapRows<DocumentInfo>(UnibaseData.Query(connection,
                "SELECT * FROM unibase_documents WHERE refid = @refid ORDER BY documentid", new List<Parameter> { new Parameter("@refid", refId) }));
            foreach (var document in documents)
            {
                document.DocumentFiles = UnibaseData.MapRows<DocumentFileInfo>(UnibaseData.Query(connection,
                    "SELECT * FROM unibase_documentfiles WHERE documentid = @documentid ORDER BY documentfileid",
                    new List<Parameter> { new Parameter("@documentid", document.DocumentId) }));
            }
            return SelectResponse<List<DocumentInfo>>.CreateSuccessResponse(documents.Count == 0 ? "No documents" : "Success",
                documents.Count == 0 ? null : documents);
        }

        private static async Task SaveFileAsync(ActionRequest request, long documentId, Files.Requests.DocumentFile file)
        {
            var fileId = (await FormManager.SaveRowAsync(request, "unibase_documentfiles", "documentfileid", new Dictionary<string, object>
            {
                { "documentfileid", file.DocumentFileId },
                { "documentid", documentId },
                { "documentfilename", file.DocumentFileName },
                { "documentfilepath", file.DocumentFilePath },
                { "filetype", file.FileType },
                { "filetitle", file.FileTitle },
                { "documenttypeid", file.DocumentTypeId },
                { "fileproviderid", file.FileProviderId },
                { "sourcefileid", file.SourceFileId }
            })).Result;
            if (file.FileData == null || file.FileData.Length == 0)
                return;
            var name = FileName(file);
            var relative = Path.Combine("_files", "tenant" + request.Identity.TenantId + (request.Identity.IsSecondary ? ".secondary" : ""), fileId.ToString(), name);
            var fullPath = Path.Combine(UnibaseData.DataFolder, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            File.WriteAllBytes(fullPath, file.FileData);
            UnibaseData.Execute(UnibaseData.Connection(request.Identity), "UPDATE unibase_documentfiles SET documentfilepath = @documentfilepath WHERE documentfileid = @documentfileid",
                new List<Parameter>
                {
                    new Parameter("@documentfilepath", "~/" + relative.Replace(Path.DirectorySeparatorChar, '/')),
                    new Parameter("@documentfileid", fileId)
                });
        }

        // The file's own name: the last part of its path where it has one, else its name, with characters a path cannot hold replaced.
        private static string FileName(Files.Requests.DocumentFile file)
        {
            var fromPath = string.IsNullOrWhiteSpace(file.DocumentFilePath) ? null : file.DocumentFilePath.Replace('\\', '/').Split('/').Last();
            var name = string.IsNullOrWhiteSpace(fromPath) ? file.DocumentFileName : fromPath;
            if (string.IsNullOrWhiteSpace(name))
                name = "file";
            return new string(name.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray());
        }
    }
}
