using System.Data;
using System.Threading.Tasks;
using Dramedex.Managers.Interfaces;
using Unibase.Platform.Data;
using Unibase.Platform.Files.Requests;
using Unibase.Platform.Managers;

namespace Dramedex.Managers
{
    public partial class MbcMccMtcLeadsManager : BaseManager, IMbcMccMtcLeadsManager
    {
        public Task<DataTable> GetDMSVolumeDataTableAsync(SelectRequest request, long contactid)
        {
            throw new System.NotImplementedException();
        }

        public Task<ActionResponse> CreateMbcLeadDetailCsvAsync(ActionRequest request, long LeadId, string versionguid)
        {
            throw new System.NotImplementedException();
        }

        public Task<ActionResponse> CheckMbcMccMtcLeadsDocumentsByMbcMccMtcLeadIdAsync(ActionRequest request, long MbcMccMtcLeadId, long InstalledAppId, string VersionGuid, long StageId)
        {
            throw new System.NotImplementedException();
        }

        public Task<ActionResponse> StageChangeByMasterApprovalAsync(ActionRequest request, long MbcMccMtcLeadId, long InstalledAppId, string VersionGuid, long StageId)
        {
            throw new System.NotImplementedException();
        }

        public Task<SelectResponse<string>> GetDocumentFilePathAsync(SelectRequest request, long MbcMccMtcLeadId)
        {
            throw new System.NotImplementedException();
        }

        public Task<ActionResponse> DeleteMbcOfferContactsAsync(ActionRequest request, long offercontactid)
        {
            throw new System.NotImplementedException();
        }

        public Task<ActionResponse> MBCDetailsCSVAsync(ActionRequest request, long LeadId, string versionguid)
        {
            throw new System.NotImplementedException();
        }

        public Task<ActionResponse> SaveDocumentToSecondaryAsync(ActionRequest arequest, Document obj)
        {
            throw new System.NotImplementedException();
        }

        public Task<ActionResponse> RefreshMBCLeadCsvFileData_Async(ActionRequest request)
        {
            throw new System.NotImplementedException();
        }

        public Task<ActionResponse> RefreshMBCLeadCsvFileDataAsyncAsync(ActionRequest request)
        {
            throw new System.NotImplementedException();
        }

        public Task<ActionResponse> RefreshMbcCsvAsync(ActionRequest request, long MbcMccMtcLeadId, string versionguid)
        {
            throw new System.NotImplementedException();
        }

        public Task<ActionResponse> RefreshMonthlyWiseEligibilityForAllTenants_Async(ActionRequest request)
        {
            throw new System.NotImplementedException();
        }

        public Task<ActionResponse> RefreshMonthlyWiseEligibilityForAllTenantsAsyncAsync(ActionRequest request)
        {
            throw new System.NotImplementedException();
        }
    }
}
