using System.Data;
using System.Threading.Tasks;
using Dramedex.Infos;
using Dramedex.Managers.Interfaces;
using Unibase.Dependency;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;

namespace Dramedex.Managers
{
    public partial class LeadManager : BaseManager, ILeadManager
    {
        // The lead by its Dramedex lead id (column mobilleadid).
        public Task<SelectResponse<LeadInformation>> GetDramedexLeadByLeadIdAsync(SelectRequest srequest, long DramedexLeadId)
        {
            return NewSelectRequest(srequest).AddWhere("mobilleadid", DramedexLeadId).ExecuteAsync<LeadInformation>();
        }

        // The lead of a contact.
        public Task<SelectResponse<LeadInformation>> GetDramedexLeadByContactIdAsync(SelectRequest srequest, long ContactId)
        {
            return NewSelectRequest(srequest).AddWhere("contactid", ContactId).ExecuteAsync<LeadInformation>();
        }

        // The lead by its L360 lead id (column leadid).
        public Task<SelectResponse<LeadInformation>> GetDramedexLeadAsync(SelectRequest srequest, string LeadId)
        {
            return NewSelectRequest(srequest).AddWhere("leadid", LeadId).ExecuteAsync<LeadInformation>();
        }

        // The contact's DMS volume: the same answer the MBC leads manager gives.
        public Task<DataTable> GetDMSVolumeDataTableAsync(SelectRequest request, long contactid)
        {
            return DependencyConfig.Resolve<IMbcMccMtcLeadsManager>().GetDMSVolumeDataTableAsync(request, contactid);
        }

        // The MBC lead's details as a CSV file: the same answer the MBC leads manager gives.
        public Task<ActionResponse> CreateMbcLeadDetailCsvAsync(ActionRequest request, long LeadId, string versionguid)
        {
            return DependencyConfig.Resolve<IMbcMccMtcLeadsManager>().CreateMbcLeadDetailCsvAsync(request, LeadId, versionguid);
        }

        private static SelectRequest NewSelectRequest(SelectRequest request) =>
            new SelectRequest { Identity = request.Identity, IsSecDataEnabled = request.IsSecDataEnabled, IsCommonRequest = request.IsCommonRequest };
    }
}
