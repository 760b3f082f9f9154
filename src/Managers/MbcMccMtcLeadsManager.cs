/*
 * Serves the leads of bizgazemobil_mbcmccmtcleads: CSV exports, stage moves gated by uploaded
 * documents or by three approvals, document lookups, offer contact deletion, and two batch jobs
 * over all leads. A lead is read either as a DataTable for CSV building or as an MbcMccMtcLeads
 * entity for gating and batches, filtered by id and, where given, version guid. ToCsv builds the
 * text, CsvFile wraps it as a base64 FileInfo, and a refresh decodes it again and saves it as the
 * lead's CSV document through the platform file manager. The monthly job compares each lead's DMS
 * volume for the current UTC month with its committed volume per month of tenure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Dramedex.Infos;
using Dramedex.Managers.Interfaces;
using Unibase.Data;
using Unibase.Data.Enums;
using Unibase.Data.Expressions;
using Unibase.Data.Sorting;
using Unibase.Data.Sql;
using Unibase.Dependency;
using Unibase.Platform.Apps.Managers;
using Unibase.Platform.Apps.Requests;
using Unibase.Platform.Data;
using Unibase.Platform.Files.Managers;
using Unibase.Platform.Files.Requests;
using Unibase.Platform.Managers;
using FileInfo = Unibase.Core.Helpers.FileHelper.Object.FileInfo;

namespace Dramedex.Managers
{
    public partial class MbcMccMtcLeadsManager : BaseManager, IMbcMccMtcLeadsManager
    {
        /// <summary>
        /// Only GetLeadTableAsync reads this table by name; entity reads go through MbcMccMtcLeads.
        /// </summary>
        private const string LeadTable = "bizgazemobil_mbcmccmtcleads";
        /// <summary>
        /// The generated CSV document carries this name. The document gate and the path lookup skip
        /// it, so the CSV never counts as an uploaded document. RefreshMbcCsvAsync finds the CSV by
        /// this name to save over it.
        /// </summary>
        private const string CsvDocumentName = "MBCMCC Document Details";

        // The contact's DMS volume per distributor tenant (columns volume, tenantid), largest first,
        // summed from the secondary sales volume of the organization.
        public Task<DataTable> GetDMSVolumeDataTableAsync(SelectRequest request, long contactid)
        {
            // A null month drops the month filter, so the volume covers all journal dates.
            return GetDMSVolumeAsync(request, contactid, null);
        }

        // The MBC lead's details as a CSV file.
        public async Task<ActionResponse> CreateMbcLeadDetailCsvAsync(ActionRequest request, long LeadId, string versionguid)
        {
            // An empty versionguid leaves the lead filtered by id alone.
            var lead = await GetLeadTableAsync(SelectRequest.FromRequest(request), LeadId, versionguid);
            if (lead.Rows.Count == 0)
                return ActionResponse.CreateErrorResponse("1", "MBC Lead Not Found");
            // The file name carries the lead id: lead 42 gives mbcmccmtclead_42.csv.
            var file = CsvFile("mbcmccmtclead_" + LeadId + ".csv", ToCsv(lead));
            return ActionResponse.CreateSuccessResponse("MBC Lead Csv Created Successfully", file);
        }

        // The MBC lead and its products as a CSV file.
        public async Task<ActionResponse> MBCDetailsCSVAsync(ActionRequest request, long LeadId, string versionguid)
        {
            var srequest = SelectRequest.FromRequest(request);
            var lead = await GetLeadTableAsync(srequest, LeadId, versionguid);
            if (lead.Rows.Count == 0)
                return ActionResponse.CreateErrorResponse("1", "MBC Lead Not Found");

            // The left join keeps a product with no matching item, with a null itemname. Rows
            // follow the product row id, so the CSV order is stable.
            var products = new Select().From("bizgazemobil_mbcmccmtcleadproducts p")
                .LeftOuterJoin("bizgazetransact_items i", Exp.EqColumns("i.itemid", "p.productid"))
                .Columns("p.mbcmccmtcleadproductid", "p.productid", "i.itemname")
                .Where("p.mbcmccmtcleadid", LeadId)
                .OrderBy(new SortList { new Sort("p.mbcmccmtcleadproductid") });
            // The parameters come from the Select itself, in the default dialect, matching the
            // values it was built with.
            var productTable = await GetDataTableAsync(srequest, products, products.GetParameters(SqlDialect.Default()));

            // Each table keeps its own header row. ToCsv ends every row with a newline, so the
            // added NewLine leaves one blank line between the lead block and the product block.
            var csv = ToCsv(lead) + Environment.NewLine + ToCsv(productTable);
            var file = CsvFile("mbcmccmtclead_" + LeadId + "_details.csv", csv);
            return ActionResponse.CreateSuccessResponse("MBC Lead Details Csv Created Successfully", file);
        }

        // Moves the lead to the stage given, but only once it has a document.
        public async Task<ActionResponse> CheckMbcMccMtcLeadsDocumentsByMbcMccMtcLeadIdAsync(ActionRequest request, long MbcMccMtcLeadId, long InstalledAppId, string VersionGuid, long StageId)
        {
            var srequest = SelectRequest.FromRequest(request);
            var lead = await GetLeadAsync(srequest, MbcMccMtcLeadId, VersionGuid);
            if (lead == null)
                return ActionResponse.CreateErrorResponse("1", "MBC Lead Not Found");

            var documents = await DependencyConfig.Resolve<IFileManager>().GetDocumentsByRefIdAsync(srequest, MbcMccMtcLeadId);
            // A lead whose only document is the generated CSV is refused, as is one with no
            // documents or a null result. At least one other document name must be present.
            if (documents.Result == null || !documents.Result.Any(d => d.DocumentName != CsvDocumentName))
                return ActionResponse.CreateErrorResponse("1", "Please upload the documents of the MBC Lead");

            // The lead's current stage goes along as the old stage, through ChangeStageAsync.
            return await ChangeStageAsync(request, lead, InstalledAppId, StageId);
        }

        // Moves the lead to the stage given, but only once the TM, RM and marketing approvals are all given.
        public async Task<ActionResponse> StageChangeByMasterApprovalAsync(ActionRequest request, long MbcMccMtcLeadId, long InstalledAppId, string VersionGuid, long StageId)
        {
            var lead = await GetLeadAsync(SelectRequest.FromRequest(request), MbcMccMtcLeadId, VersionGuid);
            if (lead == null)
                return ActionResponse.CreateErrorResponse("1", "MBC Lead Not Found");

            // Collects every missing approval, not just the first, so one message names them all.
            var missing = new List<string>();
            if (!lead.TmApprovalStatus)
                missing.Add("TM");
            if (!lead.RmApprovalStatus)
                missing.Add("RM");
            if (!lead.MarketingApprovalStatus)
                missing.Add("Marketing");
            // With TM and Marketing not given, the message reads "Approval pending from TM,
            // Marketing"; with only RM missing, it names RM alone.
            if (missing.Count > 0)
                return ActionResponse.CreateErrorResponse("1", "Approval pending from " + string.Join(", ", missing));

            return await ChangeStageAsync(request, lead, InstalledAppId, StageId);
        }

        // The path of the lead's document file.
        public async Task<SelectResponse<string>> GetDocumentFilePathAsync(SelectRequest request, long MbcMccMtcLeadId)
        {
            var documents = await DependencyConfig.Resolve<IFileManager>().GetDocumentsByRefIdAsync(request, MbcMccMtcLeadId);
            // Takes the first non-empty file path among the files of non-CSV documents, in the
            // order the file manager returns them. A null result gives a null path, and so the
            // not-found error.
            var path = documents.Result?
                .Where(d => d.DocumentName != CsvDocumentName)
                .SelectMany(d => d.DocumentFiles)
                .Select(f => f.DocumentFilePath)
                .FirstOrDefault(p => !string.IsNullOrEmpty(p));
            if (path == null)
                return SelectResponse<string>.CreateErrorResponse("1", "Document Not Found");
            return SelectResponse<string>.CreateSuccessResponse("Document File Path", path);
        }

        // Deletes the offer contact.
        public async Task<ActionResponse> DeleteMbcOfferContactsAsync(ActionRequest request, long offercontactid)
        {
            // The id goes in as a parameter, not spliced into the SQL text.
            var parameters = new List<Parameter> { new Parameter("@offercontactid", offercontactid) };
            var deleted = await _dbContext.ExecuteAsync(GetConnection(request), "DELETE FROM bizgazetransact_offercontacts WHERE offercontactid = @offercontactid", InstructionType.Text, parameters);
            // The row count of the delete decides the answer: 0 rows is reported as not found.
            if (deleted == 0)
                return ActionResponse.CreateErrorResponse("1", "Offer Contact Not Found");
            return ActionResponse.CreateSuccessResponse("Offer Contact Deleted Successfully", offercontactid);
        }

        // Saves the document through the platform's file manager, under the request given (the secondary side).
        public async Task<ActionResponse> SaveDocumentToSecondaryAsync(ActionRequest arequest, Document obj)
        {
            return await DependencyConfig.Resolve<IFileManager>().SaveDocumentAsync(arequest, obj);
        }

        /// <summary>
        /// Passes straight through to RefreshMBCLeadCsvFileDataAsyncAsync.
        /// </summary>
        public Task<ActionResponse> RefreshMBCLeadCsvFileData_Async(ActionRequest request)
        {
            return RefreshMBCLeadCsvFileDataAsyncAsync(request);
        }

        // Makes the CSV document of every lead anew.
        public async Task<ActionResponse> RefreshMBCLeadCsvFileDataAsyncAsync(ActionRequest request)
        {
            // A fresh request carries over only the identity and the two data flags, so no other
            // setting of the incoming request narrows the lead list.
            var leads = await NewSelectRequest(SelectRequest.FromRequest(request)).ExecuteAsync<MbcMccMtcLeads>();
            var errors = new List<string>();
            foreach (var lead in leads.Items)
            {
                // Leads are refreshed one after another. A failed lead is recorded and the loop
                // goes on with the next.
                var response = await RefreshMbcCsvAsync(request, lead.MbcMccMtcLeadId, lead.VersionGuid);
                if (response.Status != ResponseStatus.Success)
                    errors.Add(lead.MbcMccMtcLeadId + ": " + response.Message);
            }
            // Each error reads as lead id and message, for example "17: MBC Lead Not Found". One
            // failure makes the whole run an error.
            if (errors.Count > 0)
                return ActionResponse<int>.CreateErrorResponse("1", errors);
            // Reached only without errors, so the count is every lead selected.
            return ActionResponse.CreateSuccessResponse("Csv Refreshed For " + leads.Items.Count + " Leads", leads.Items.Count);
        }

        // Makes the lead's CSV document anew: the file written again and saved over the lead's CSV document and its file.
        public async Task<ActionResponse> RefreshMbcCsvAsync(ActionRequest request, long MbcMccMtcLeadId, string versionguid)
        {
            // Builds the CSV the same way as the single-lead export. A missing lead or other
            // failure comes back unchanged.
            var csv = await CreateMbcLeadDetailCsvAsync(request, MbcMccMtcLeadId, versionguid);
            if (csv.Status != ResponseStatus.Success)
                return csv;
            // Result holds the FileInfo that CsvFile built inside CreateMbcLeadDetailCsvAsync.
            var file = (FileInfo)csv.Result;

            var fileManager = DependencyConfig.Resolve<IFileManager>();
            var existing = await fileManager.GetDocumentsByRefIdAsync(SelectRequest.FromRequest(request), MbcMccMtcLeadId);
            // Picks the lead's CSV document by name, and below its first file. Their ids are
            // reused, 0 where there is none.
            var existingDocument = existing.Result?.FirstOrDefault(d => d.DocumentName == CsvDocumentName);
            var existingFile = existingDocument?.DocumentFiles?.FirstOrDefault();

            var document = new Document
            {
                DocumentId = existingDocument != null ? existingDocument.DocumentId : 0,
                DocFiles = new List<DocumentFile>
                {
                    new DocumentFile
                    {
                        DocumentFileId = existingFile != null ? existingFile.DocumentFileId : 0,
                        DocumentFileName = CsvDocumentName,
                        FileType = file.FileType,
                        DocumentFilePath = file.FilePath,
                        FileData = Convert.FromBase64String(file.FileData),
                        FileTitle = "MBCMCC Document Files",
                        FileProviderId = 0,
                        SourceFileId = 0
                    }
                },
                DocumentName = CsvDocumentName,
                FormPropertyId = 0,
                FileProviderId = 0L,
                RefId = MbcMccMtcLeadId
            };
            return await fileManager.SaveDocumentAsync(request, document);
        }

        /// <summary>
        /// Passes straight through to RefreshMonthlyWiseEligibilityForAllTenantsAsyncAsync.
        /// </summary>
        public Task<ActionResponse> RefreshMonthlyWiseEligibilityForAllTenants_Async(ActionRequest request)
        {
            return RefreshMonthlyWiseEligibilityForAllTenantsAsyncAsync(request);
        }

        // For every lead: this month's DMS volume against its committed volume per month of its tenure, kept with the lead.
        public async Task<ActionResponse> RefreshMonthlyWiseEligibilityForAllTenantsAsyncAsync(ActionRequest request)
        {
            var srequest = SelectRequest.FromRequest(request);
            // The month is read once before the loop, so every lead is judged for the same UTC
            // year and month, even if the run crosses a month end.
            var month = DateTime.UtcNow;
            var leads = await NewSelectRequest(srequest).ExecuteAsync<MbcMccMtcLeads>();
            foreach (var lead in leads.Items)
            {
                var volumeTable = await GetDMSVolumeAsync(srequest, lead.ContactId, month);
                // Adds up the volume of all distributor tenants of the contact for that month.
                var volume = volumeTable.Rows.Cast<DataRow>().Sum(r => Convert.ToDecimal(r["volume"]));
                // A stored tenure above 0 wins. Otherwise the months between the agreement dates
                // are counted, which is 0 when the dates are missing or out of order.
                var tenure = lead.AgreementTenure > 0 ? lead.AgreementTenure : MonthsBetween(lead.AgreementStartDate, lead.AgreementEndDate);
                // A committed volume of 1200 over 12 months gives 100 a month. With a tenure of 0
                // the whole committed volume is the monthly bar.
                var monthlyCommitted = tenure > 0 ? lead.CommittedVolume / tenure : lead.CommittedVolume;

                var existing = new Select().From("bizgazemobil_mbcmonthlyeligibility").Columns("mbcmonthlyeligibilityid")
                    .Where(Exp.Eq("mbcmccmtcleadid", lead.MbcMccMtcLeadId) & Exp.Eq("year", month.Year) & Exp.Eq("month", month.Month));
                // The code takes an id of 0 as no row yet for this lead, year and month.
                var id = await _dbContext.ExecuteScalarAsync<long>(GetConnection(request), existing.ToString(), InstructionType.Text, existing.GetParameters(SqlDialect.Default()));
                var values = new Dictionary<string, object>
                {
                    { "mbcmonthlyeligibilityid", id },
                    { "mbcmccmtcleadid", lead.MbcMccMtcLeadId },
                    { "year", month.Year },
                    { "month", month.Month },
                    { "dmsvolume", volume },
                    { "monthlycommittedvolume", monthlyCommitted },
                    { "iseligible", volume >= monthlyCommitted }
                };
                // IsNewEntity follows the looked-up id, so a later run in the same month saves
                // over the row found instead of marking a new one.
                var options = new EntityOptions
                {
                    Id = id,
                    IsIdentity = true,
                    IsNewEntity = id == 0,
                    TableName = "bizgazemobil_mbcmonthlyeligibility",
                    PkColumn = "mbcmonthlyeligibilityid"
                };
                await _repository.SaveAsync(request, options, values);
            }
            return ActionResponse.CreateSuccessResponse("Monthly Eligibility Refreshed For " + leads.Items.Count + " Leads", leads.Items.Count);
        }

        // The secondary sales volume of an organization per distributor tenant, for one month where given.
        private Task<DataTable> GetDMSVolumeAsync(SelectRequest request, long contactid, DateTime? month)
        {
            // Groups volume by owner, returned as tenantid; coalesce turns a null sum into 0. The
            // month filter compares the first seven characters of journaldate with a yyyy-MM
            // value.
            var query = "select ownerid as tenantid, coalesce(sum(quantity), 0) as volume from vw_bizgazetransact_dsroverallvolume where organizationid = @organizationid"
                + (month.HasValue ? " and substr(journaldate, 1, 7) = @month" : "")
                + " group by ownerid";
            // Orders the tenants by volume, largest first.
            var select = new Select().FromQuery(query).Columns("volume", "tenantid")
                .OrderBy(new SortList { new Sort("volume", SortOrder.Desc) });
            var parameters = new List<Parameter> { new Parameter("@organizationid", contactid) };
            if (month.HasValue)
                parameters.Add(new Parameter("@month", month.Value.ToString("yyyy-MM", CultureInfo.InvariantCulture)));
            return GetDataTableAsync(request, select, parameters);
        }

        // Moves the lead to the stage through the platform's stage change (the stage must be one of the app's).
        private static Task<ActionResponse> ChangeStageAsync(ActionRequest request, MbcMccMtcLeads lead, long InstalledAppId, long StageId)
        {
            // VersionGuid and OldStageId come from the loaded lead, so the move starts from the
            // stage the lead held when read.
            var changeStage = new ChangeStage
            {
                VersionGuid = lead.VersionGuid,
                StageId = StageId,
                InstalledAppId = InstalledAppId,
                OldStageId = lead.StageId
            };
            return DependencyConfig.Resolve<IStageManager>().ChangeStageAsync(request, changeStage);
        }

        /// <summary>
        /// The version guid narrows the match only when given. Callers treat a null Result as a
        /// missing lead.
        /// </summary>
        private static async Task<MbcMccMtcLeads> GetLeadAsync(SelectRequest request, long leadId, string versionguid)
        {
            var select = NewSelectRequest(request).AddWhere("mbcmccmtcleadid", leadId);
            if (!string.IsNullOrEmpty(versionguid))
                select.AddWhere("versionguid", versionguid);
            return (await select.ExecuteAsync<MbcMccMtcLeads>()).Result;
        }

        /// <summary>
        /// Same filter as GetLeadAsync, with all columns, as a DataTable for ToCsv.
        /// </summary>
        private Task<DataTable> GetLeadTableAsync(SelectRequest request, long leadId, string versionguid)
        {
            var where = Exp.Eq("mbcmccmtcleadid", leadId);
            if (!string.IsNullOrEmpty(versionguid))
                where = where & Exp.Eq("versionguid", versionguid);
            var select = new Select().From(LeadTable).AllColumns().Where(where);
            return GetDataTableAsync(request, select, select.GetParameters(SqlDialect.Default()));
        }

        /// <summary>
        /// Counts months with the end month included once its day is reached: Jan 15 to Dec 15 of
        /// one year gives 0*12 + 12 - 1 + 1 = 12, and Jan 15 to Dec 14 gives 11. A default start,
        /// or an end not after the start, gives 0.
        /// </summary>
        private static long MonthsBetween(DateTime start, DateTime end)
        {
            if (start == default || end <= start)
                return 0;
            return (end.Year - start.Year) * 12 + end.Month - start.Month + (end.Day >= start.Day ? 1 : 0);
        }

        /// <summary>
        /// The first line holds the column names, then one line per row. Values are formatted with
        /// the invariant culture, so decimals always use a dot. Null and DBNull values become empty
        /// fields.
        /// </summary>
        private static string ToCsv(DataTable table)
        {
            var csv = new StringBuilder();
            csv.AppendLine(string.Join(",", table.Columns.Cast<DataColumn>().Select(c => CsvValue(c.ColumnName))));
            foreach (DataRow row in table.Rows)
                csv.AppendLine(string.Join(",", row.ItemArray.Select(v => CsvValue(Convert.ToString(v, CultureInfo.InvariantCulture)))));
            return csv.ToString();
        }

        /// <summary>
        /// Quotes a value holding a comma, quote or line break, and doubles its quotes: a"b,c
        /// becomes "a""b,c". Other values pass unchanged.
        /// </summary>
        private static string CsvValue(string value) =>
            value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0 ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;

        // The CSV as the file the document providers read: its type, its name as its path and its bytes in base64
        // (the file manager's document save writes the file).
        private static FileInfo CsvFile(string fileName, string csv)
        {
            // The file name doubles as FilePath. No file is written here; only the bytes travel,
            // as base64.
            return new FileInfo
            {
                FileType = "csv",
                FilePath = fileName,
                FileData = Convert.ToBase64String(Encoding.UTF8.GetBytes(csv))
            };
        }

        /// <summary>
        /// Keeps only the identity and the two data flags of the incoming request.
        /// </summary>
        private static SelectRequest NewSelectRequest(SelectRequest request) =>
            new SelectRequest { Identity = request.Identity, IsSecDataEnabled = request.IsSecDataEnabled, IsCommonRequest = request.IsCommonRequest };
    }
}
