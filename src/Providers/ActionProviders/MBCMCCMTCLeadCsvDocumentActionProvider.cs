/*
 * Generates a CSV of a lead's details and stores it as a document attached to that lead.
 * ExecuteAsync takes the lead id from DefaultPKValue and the versionguid from the submitted leads
 * document. It asks IMbcMccMtcLeadsManager to build the file and wraps the decoded content in a
 * single-file Document whose RefId is the lead id. It then saves that Document with IFileManager.
 * A failed save returns the file manager's message as an error; otherwise the action succeeds with
 * DefaultPKValue as its key.
 */
using Unibase.Platform.Data;
using Unibase.Platform.Forms.Providers;
using Unibase.Platform.Keys;
using System;
using System.Dynamic;
using System.Threading.Tasks;
using System.Collections.Generic;
using Dramedex.Managers.Interfaces;
using Unibase.Dependency;
using Unibase.Core.Helpers.FileHelper.Object;
using Unibase.Platform.Forms.Requests;
using Unibase.Platform.Files.Managers;
using Unibase.Platform.Files.Requests;





namespace Dramedex.Providers.ActionProviders
{
    public class MBCMCCMTCLeadCsvDocumentActionProvider : BaseFormActionProvider, IFormActionProvider
    {
        public string ControllerClass
        {
            get { return "Dramedex.Providers.ActionProviders.MBCMCCMTCLeadCsvDocumentActionProvider"; }
        }
        
        public string FormActionName
        {
            get { return "MBCCsvDocuments"; }
        }
        
        public string Description
        {
            get { return "MBCMCCMTCLeadCsvDocuments ActionProvider"; }
         }
        
        public UniqueKey UniqueId
        {
            get { return Dramedex.Transact.Actions.MBCCsvDocuments; }
         }
        
        public int ActionType
        {
            get { return 2; }
        }
        
        public List<UniqueKey> AppliedApps
        {
            get { return new List<UniqueKey> { Dramedex.Transact.Actions.MBCCsvDocuments }; }
        }
        
        public async Task<ActionResponse<FormActionResponse>> ExecuteAsync(ActionRequest request, FormActionProviderObject providerObject)
        {
            var id = providerObject.IdValue;
            var obj = providerObject.RequestObject;
            var docParametersList = providerObject.DocParametersList;
            var defaultPkValue = providerObject.DefaultPKValue;
            var mbcMccManager = DependencyConfig.Resolve<IMbcMccMtcLeadsManager>();
            var mbcMccResponse = DependencyConfig.Resolve<IMbcMccMtcLeadsManager>();
            var fileManager = DependencyConfig.Resolve<IFileManager>();
            string versionguid = null;
            // Convert.ToInt64 turns a null DefaultPKValue into 0 and throws FormatException for a
            // non-numeric string.
            long leadId = Convert.ToInt64(defaultPkValue);

            // Only leads documents set versionguid: with several the last one wins, and with none
            // it stays null when handed to the manager. A leads document whose versionguid value
            // is null makes ToString throw.
            foreach (DocParameter data in docParametersList)
            {
                
                var tablename = data.DocType;
                if (tablename == "bizgazemobil_mbcmccmtcleads")
                {
                   
                    versionguid = ((IDictionary<string, object>)data.Parameters)["versionguid"].ToString();
                   
                }
            }
            var resMbcMccLeadDetail = await mbcMccManager.CreateMbcLeadDetailCsvAsync(request, leadId, versionguid);
            // A null Result skips the document entirely but still falls through to the success
            // response.
            if (resMbcMccLeadDetail.Result != null)
            {
                // The cast throws InvalidCastException if Result holds another type; FileData
                // arrives as base64 text and is decoded into bytes below, so invalid base64 throws
                // FormatException.
                FileInfo resObjMbcMccLeadDetail = (FileInfo)resMbcMccLeadDetail.Result;
                List<DocumentFile> files = new List<DocumentFile>();
    
                DocumentFile fileMbcMccLeadDetail = new DocumentFile()
                {
                    DocumentFileName = "MBCMCC Document Details",
                    FileType = resObjMbcMccLeadDetail.FileType,
                    DocumentFilePath = resObjMbcMccLeadDetail.FilePath,
                    FileData = Convert.FromBase64String(resObjMbcMccLeadDetail.FileData),
                    FileTitle = "MBCMCC Document Files",
                    FileProviderId = 0,
                    SourceFileId = 0
                };
                files.Add(fileMbcMccLeadDetail);
    
                Document docMbcMccLeadDetail = new Document()
                {
                    DocumentId = 0,
                    DocFiles = files,
                    DocumentName = "MBCMCC Document Details",
                    FormPropertyId = 0,
                    FileProviderId = 0L,
                    RefId = leadId
                };
                // The saved document is tied to the lead only through RefId; a non-success status
                // returns the file manager's message as the error text.
                var saveDocumentResponse = await fileManager.SaveDocumentAsync(request, docMbcMccLeadDetail);
                if (saveDocumentResponse.Status != ResponseStatus.Success)
                    return ActionResponse<FormActionResponse>.CreateErrorResponse("1", saveDocumentResponse.Message);
    
                
                
            }
            

            var actionResponseObject = new FormActionResponse();
            actionResponseObject.Obj = null;
            actionResponseObject.PkValue = defaultPkValue;
            return ActionResponse<FormActionResponse>.CreateSuccessResponse("success", actionResponseObject);
        }
    }
}
