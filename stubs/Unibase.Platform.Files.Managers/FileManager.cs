// Stand-in for the Bizgaze/Unibase platform: documents of records, their rows in the request's database and their bytes under the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Unibase.Data;
using Unibase.Platform.Data;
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
        public Task<ActionResponse<long>> SaveDocumentAsync(ActionRequest request, DocumentRequest document)
        {
            if (document == null)
                return Task.FromResult(ActionResponse<long>.CreateErrorResponse("1", "No document"));
            var connection = GetConnection(request);
            var documentId = document.DocumentId;
            var documentValues = new List<Parameter>
            {
                new Parameter("@documentname", document.DocumentName),
                new Parameter("@refid", document.RefId),
                new Parameter("@formpropertyid", document.FormPropertyId),
                new Parameter("@fileproviderid", document.FileProviderId)
            };
            if (documentId != 0 && Exists(connection, "unibase_documents", "documentid", documentId))
            {
                documentValues.Add(new Parameter("@documentid", documentId));
                UnibaseData.Execute(connection, "UPDATE unibase_documents SET documentname = @documentname, refid = @refid, " +
                    "formpropertyid = @formpropertyid, fileproviderid = @fileproviderid WHERE documentid = @documentid", documentValues);
            }
            else
            {
                documentValues.Add(new Parameter("@documentid", documentId == 0 ? (object)null : documentId));
                documentId = Convert.ToInt64(UnibaseData.Scalar(connection, "INSERT INTO unibase_documents (documentid, documentname, refid, formpropertyid, fileproviderid) " +
                    "VALUES (@documentid, @documentname, @refid, @formpropertyid, @fileproviderid) RETURNING documentid", documentValues));
            }
            foreach (var file in document.DocFiles ?? new List<Files.Requests.DocumentFile>())
                SaveFile(request, connection, documentId, file);
            return Task.FromResult(ActionResponse<long>.CreateSuccessResponse("Document saved successfully", documentId));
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

        private static void SaveFile(ActionRequest request, ConnectionInfo connection, long documentId, Files.Requests.DocumentFile file)
        {
            var fileId = file.DocumentFileId;
            var values = new List<Parameter>
            {
                new Parameter("@documentid", documentId),
                new Parameter("@documentfilename", file.DocumentFileName),
                new Parameter("@documentfilepath", file.DocumentFilePath),
                new Parameter("@filetype", file.FileType),
                new Parameter("@filetitle", file.FileTitle),
                new Parameter("@documenttypeid", file.DocumentTypeId),
                new Parameter("@fileproviderid", file.FileProviderId),
                new Parameter("@sourcefileid", file.SourceFileId)
            };
            if (fileId != 0 && Exists(connection, "unibase_documentfiles", "documentfileid", fileId))
            {
                values.Add(new Parameter("@documentfileid", fileId));
                UnibaseData.Execute(connection, "UPDATE unibase_documentfiles SET documentid = @documentid, documentfilename = @documentfilename, " +
                    "documentfilepath = @documentfilepath, filetype = @filetype, filetitle = @filetitle, documenttypeid = @documenttypeid, " +
                    "fileproviderid = @fileproviderid, sourcefileid = @sourcefileid WHERE documentfileid = @documentfileid", values);
            }
            else
            {
                values.Add(new Parameter("@documentfileid", fileId == 0 ? (object)null : fileId));
                fileId = Convert.ToInt64(UnibaseData.Scalar(connection, "INSERT INTO unibase_documentfiles (documentfileid, documentid, documentfilename, " +
                    "documentfilepath, filetype, filetitle, documenttypeid, fileproviderid, sourcefileid) VALUES (@documentfileid, @documentid, " +
                    "@documentfilename, @documentfilepath, @filetype, @filetitle, @documenttypeid, @fileproviderid, @sourcefileid) RETURNING documentfileid", values));
            }
            if (file.FileData == null || file.FileData.Length == 0)
                return;
            var name = FileName(file);
            var relative = Path.Combine("_files", "tenant" + request.Identity.TenantId + (request.Identity.IsSecondary ? ".secondary" : ""), fileId.ToString(), name);
            var fullPath = Path.Combine(UnibaseData.DataFolder, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            File.WriteAllBytes(fullPath, file.FileData);
            UnibaseData.Execute(connection, "UPDATE unibase_documentfiles SET documentfilepath = @documentfilepath WHERE documentfileid = @documentfileid",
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

        private static bool Exists(ConnectionInfo connection, string table, string pkColumn, long id) =>
            Convert.ToInt64(UnibaseData.Scalar(connection, "SELECT count(*) FROM " + table + " WHERE " + pkColumn + " = @id",
                new List<Parameter> { new Parameter("@id", id) })) > 0;
    }
}
