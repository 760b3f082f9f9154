using System.Collections.Generic;
using System.Dynamic;
using System.Threading.Tasks;
using Bizgaze.Transact.Opportunities.Infos;
using Bizgaze.Transact.Orders.Enums;
using Dramedex.Infos;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;

namespace Dramedex.Managers
{
    public partial class OpportunityManager : BaseManager, IOpportunityManager
    {
        public Task<SelectResponse<List<Competitor>>> GetCompetitorsAsync(SelectRequest srequest, long OpportunityId)
        {
            throw new System.NotImplementedException();
        }

        public Task<SelectResponse<Opportunity>> GetDetailsAsync(SelectRequest request, long OrganizationId, long LobId, OrderType OrderTypeId, long BranchId, bool IsLead)
        {
            throw new System.NotImplementedException();
        }

        public Task<ActionResponse<Opportunity>> SaveCommentsAsync(ActionRequest arequest, ExpandoObject Obj)
        {
            throw new System.NotImplementedException();
        }

        public Task<ActionResponse<Opportunity>> SaveOpportunityAsync(ActionRequest arequest, Bizgaze.Transact.Opportunities.Requests.Opportunity req, bool IsValidate)
        {
            throw new System.NotImplementedException();
        }

        public Task<SelectResponse<Opportunity>> GetOpportunityByOpportunityNoAsync(SelectRequest srequest, string OpportunityNo)
        {
            throw new System.NotImplementedException();
        }

        public Task<SelectResponse<OpportunityItem>> GetOpportunityItembyOpportunityandItemAsync(SelectRequest srequest, long OpportunityId, long ItemId)
        {
            throw new System.NotImplementedException();
        }
    }
}
