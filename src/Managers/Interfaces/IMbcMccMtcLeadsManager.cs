/*
 * Contract for MBC, MCC and MTC lead work: DMS volume data, CSV creation and refresh, document
 * checks and storage, stage changes by master approval, offer contact deletion, and tenant-wide
 * monthly eligibility refresh.
 */
using Unibase.Platform.Data;
using Unibase.Platform.Managers;
using System.Threading.Tasks;
using Dramedex.Infos;
using Unibase.Data.Sql;
using Unibase.Platform.Contacts.Infos;
using Unibase.Platform.Files.Requests;


namespace Dramedex.Managers.Interfaces
{
    public interface IMbcMccMtcLeadsManager : IManager
    {
        Task<System.Data.DataTable> GetDMSVolumeDataTableAsync(SelectRequest request, long contactid);
        Task<ActionResponse> CreateMbcLeadDetailCsvAsync(ActionRequest request, long LeadId, string versionguid);
        /// <summary>
        /// This method and the next take the same lead id, installed app, version guid and stage
        /// id.
        /// </summary>
        Task<ActionResponse> CheckMbcMccMtcLeadsDocumentsByMbcMccMtcLeadIdAsync(ActionRequest request, long MbcMccMtcLeadId, long InstalledAppId, string VersionGuid, long StageId);
        Task<ActionResponse> StageChangeByMasterApprovalAsync(ActionRequest request, long MbcMccMtcLeadId, long InstalledAppId, string VersionGuid, long StageId);


        /// <summary>
        /// Returns the document file path as a string inside the response.
        /// </summary>
        Task<SelectResponse<string>> GetDocumentFilePathAsync(SelectRequest request, long MbcMccMtcLeadId);

        Task<ActionResponse> DeleteMbcOfferContactsAsync(ActionRequest request, long offercontactid);


        Task<ActionResponse> MBCDetailsCSVAsync(ActionRequest request,long LeadId, string versionguid);
        /// <summary>
        /// Document comes from Unibase.Platform.Files.Requests.
        /// </summary>
        Task<ActionResponse> SaveDocumentToSecondaryAsync(ActionRequest arequest, Document obj);

        /// <summary>
        /// Each of these refresh operations takes only the request and returns an ActionResponse.
        /// The two lead CSV methods differ only in their name suffix.
        /// </summary>
        Task<ActionResponse> RefreshMBCLeadCsvFileData_Async(ActionRequest request);
        Task<ActionResponse> RefreshMBCLeadCsvFileDataAsyncAsync(ActionRequest request);
        /// <summary>
        /// Refreshes the CSV for a single lead, given its id and version guid.
        /// </summary>
        Task<ActionResponse> RefreshMbcCsvAsync(ActionRequest request, long MbcMccMtcLeadId, string versionguid);
        /// <summary>
        /// Covers all tenants. The next method has the same parameters and a different name suffix.
        /// </summary>
        Task<ActionResponse> RefreshMonthlyWiseEligibilityForAllTenants_Async(ActionRequest request);
        Task<ActionResponse> RefreshMonthlyWiseEligibilityForAllTenantsAsyncAsync(ActionRequest request);
    }
}
