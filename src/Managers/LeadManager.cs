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
        public Task<SelectResponse<LeadInformation>> GetDramedexLeadByLeadIdAsync(SelectRequest srequest, long DramedexLeadId)
        {
            throw new System.NotImplementedException();
        }

        public Task<SelectResponse<LeadInformation>> GetDramedexLeadByContactIdAsync(SelectRequest srequest, long ContactId)
        {
            throw new System.NotImplementedException();
        }

        public Task<SelectResponse<LeadInformation>> GetDramedexLeadAsync(SelectRequest srequest, string LeadId)
        {
            throw new System.NotImplementedException();
        }

        public Task<DataTable> GetDMSVolumeDataTableAsync(SelectRequest request, long contactid)
        {
            throw new System.NotImplementedException();
        }

        public Task<ActionResponse> CreateMbcLeadDetailCsvAsync(ActionRequest request, long LeadId, string versionguid)
        {
            throw new System.NotImplementedException();
        }
    }
}
