/*
 * Copies every document attached to a lead from the data reached by the caller's request into the
 * secondary data store. ExecuteAsync reads the lead id from the submitted form's RequestObj and
 * fetches that lead's documents through IFileManager. It reads each file's bytes as base64 through
 * IFileHelper and rebuilds each document as a request Document with its DocumentFile list. Each
 * document is then saved through IMbcMccMtcLeadsManager.SaveDocumentToSecondaryAsync under a
 * generated secondary identity, and the form's own primary key is handed back.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using Bizgaze.Transact.Helpers;
using Unibase.Core.Constants;
using Unibase.Core.Helpers;
using Unibase.Data;
using Unibase.Data.Enums;
using Unibase.Data.Expressions;
using Unibase.Data.Sql;
using Unibase.Dependency;
using Unibase.Helpers.ExcelHelper;
using Unibase.Models.ResponseModels.Grid;
using Unibase.Platform.Common.Managers;
using Unibase.Platform.Data;
using Unibase.Platform.Files.Infos;
using Unibase.Platform.Files.Managers;
using Unibase.Platform.Forms.Providers;
using Unibase.Platform.Keys;
using Unibase.Platform.Objects;
using Dramedex.Models.ResponseModels;
using Dramedex.Managers.Interfaces;

namespace Dramedex.Publish.Providers.ActionProviders
{
    public class MBCSecondaryDocumentSave : BaseFormActionProvider, IFormActionProvider
    {
        #region Properties

        public string ControllerClass
        {
            get { return "Dramedex.Providers.ActionProviders.MBCSecondaryDocumentSave"; }
        }

        public string FormActionName
        {
            get { return "MBCSecondaryDocuments"; }
        }

        public string Description
        {
            get { return "MBCSecondaryDocuments ActionProvider"; }
        }

        public UniqueKey UniqueId
        {
            get
            {
                // UniqueId and AppliedApps return the same action key, so this provider is
                // registered only against the action it identifies.
                return Transact.Actions.MBCSecondaryDocuments;
            }
        }

        public int ActionType
        {
            get
            {
                return 2;
            }
        }

        public List<UniqueKey> AppliedApps
        {
            get
            {
                return new List<UniqueKey> { Transact.Actions.MBCSecondaryDocuments };
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads come through the caller's request and writes go through a separate secondary
        /// request, and the result depends only on DefaultPKValue, not on how many documents were
        /// copied.
        /// </summary>
        public async Task<ActionResponse<FormActionResponse>> ExecuteAsync(ActionRequest request, FormActionProviderObject providerObject)
        {
            var id = providerObject.IdValue;
            ExpandoObject obj = providerObject.RequestObject;
            var resValueList = providerObject.DocParametersList;
            var defaultPKValue = providerObject.DefaultPKValue;

            SelectRequest sRequest = SelectRequest.FromRequest(request);
           

            // The secondary request starts from the caller's identity with IsSecDataEnabled set,
            // and its identity is then replaced by the one GenerateSecondaryIdentityAsync builds
            // from it; only this request is passed to the save.
            ActionRequest sec_aRequest = new ActionRequest { Identity = request.Identity,IsSecDataEnabled = true };
           
            sec_aRequest.Identity = await DependencyConfig.Resolve<IUserManager>().GenerateSecondaryIdentityAsync(sec_aRequest);
            //Get mbcmccmtcleadid value
            var mbcmccmtcleadval = ((IDictionary<string, object>)(((IDictionary<string, object>)obj)["RequestObj"]))["mbcmccmtcleadid"].ToString();
            // The id must sit at RequestObj.mbcmccmtcleadid: a missing key throws
            // KeyNotFoundException, and text that is not a whole number makes Convert.ToInt64
            // throw FormatException, e.g. "42" becomes 42.
            string mbcmccmtcleadidstr = Convert.ChangeType(mbcmccmtcleadval, typeof(object)).ToString();
            long mbcmccmtcleadid = Convert.ToInt64(mbcmccmtcleadidstr);
            var _fileManager = DependencyConfig.Resolve<IFileManager>();
            var _fileHelper = DependencyConfig.Resolve<IFileHelper>();
            var _DramedexManager = DependencyConfig.Resolve<IMbcMccMtcLeadsManager>();

            // The lookup uses the caller's SelectRequest with the lead id as the reference id.
            var documentsResponse = await _fileManager.GetDocumentsByRefIdAsync(sRequest, mbcmccmtcleadid);
            // A null Result copies nothing, and the method still returns success.
            if (documentsResponse.Result != null)
            {
                foreach (var item in documentsResponse.Result)
                {
                    var docfilelist = new List<Unibase.Platform.Files.Requests.DocumentFile>();
                    foreach (var item_file in item.DocumentFiles)
                    {
                        string docpath = item_file.DocumentFilePath;
                        // Paths containing "~" are cut to start at "_files", e.g.
                        // "~/a/_files/b.pdf" is read as "_files/b.pdf"; a "~" path without
                        // "_files" is read as is, and the copy keeps the stored DocumentFilePath,
                        // not the cut one.
                        if (docpath.Contains("~"))
                        {
                            int index = docpath.IndexOf("_files");
                            if (index != -1)
                            {
                                docpath = docpath.Substring(index);

                            }
                        }

                        // When GetBase64 yields no FileData the copy gets an empty byte array
                        // instead of failing in Convert.FromBase64String.
                        var base64File = _fileHelper.GetBase64(docpath);
                        var doc_file = new Unibase.Platform.Files.Requests.DocumentFile
                        {
                            DocumentFileName = item_file.DocumentFileName,
                            DocumentFilePath = item_file.DocumentFilePath,
                            FileType = item_file.FileType,
                            FileTitle = item_file.FileTitle,
                            DocumentTypeId = item_file.DocumentTypeId,
                            DocumentFileId = item_file.DocumentFileId,
                            DocumentId = item_file.DocumentId,
                            FileProviderId = item_file.FileProviderId,
                            FileData = base64File.FileData != null ? Convert.FromBase64String(base64File.FileData) : new byte[] { }
                        };
                        docfilelist.Add(doc_file);
                    }

                    // The copy keeps the source DocumentId and sets RefId to the same lead id, so
                    // it points at the lead under that id in the secondary store.
                    var document = new Unibase.Platform.Files.Requests.Document
                    {
                        DocumentId = item.DocumentId,
                        DocFiles = docfilelist,
                        DocumentName = item.DocumentName,
                        FormPropertyId = item.FormPropertyId,
                        FileProviderId = item.FileProviderId,
                        RefId = mbcmccmtcleadid
                    };
                    // Documents are saved one at a time in order; an exception here stops the loop
                    // and leaves earlier documents already saved.
                    await _DramedexManager.SaveDocumentToSecondaryAsync(sec_aRequest, document);
}
            }

            // Obj is null and PkValue is the form's DefaultPKValue, so the form's own save result
            // passes through unchanged.
            return ActionResponse<FormActionResponse>.CreateSuccessResponse("1", new FormActionResponse { Obj = null, PkValue = defaultPKValue });



        }
    }
    #endregion
}
