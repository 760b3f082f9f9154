/*
 * Contract for opportunity work: competitors, details, comments, saving, and lookup by number or
 * by opportunity and item.
 */
using Dramedex.Infos;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;
using Bizgaze.Transact.Orders.Enums;
using Bizgaze.Transact.Orders.Requests;
using Bizgaze.Transact.Orders.Infos;
using System.Threading.Tasks;
using System.Collections.Generic;
using Bizgaze.Transact.Opportunities.Infos;
using System.Dynamic;

namespace Dramedex.Managers
{
    public partial interface IOpportunityManager : IManager
    {
        /// <summary>
        /// Returns the Competitor rows for one opportunity as a list.
        /// </summary>
        Task<SelectResponse<List<Competitor>>> GetCompetitorsAsync(SelectRequest srequest, long OpportunityId);
        /// <summary>
        /// Details are picked by organization, line of business, order type and branch, and the
        /// IsLead flag tells lead requests apart from other requests.
        /// </summary>
        Task<SelectResponse<Opportunity>> GetDetailsAsync(SelectRequest request, long OrganizationId, long LobId, OrderType OrderTypeId, long BranchId, bool IsLead);

        /// <summary>
        /// Takes the comment data as a dynamic ExpandoObject and returns the updated opportunity.
        /// </summary>
        Task<ActionResponse<Opportunity>> SaveCommentsAsync(ActionRequest arequest, ExpandoObject Obj);
        /// <summary>
        /// The request type is fully qualified, and IsValidate is passed through with it.
        /// </summary>
        Task<ActionResponse<Opportunity>> SaveOpportunityAsync(ActionRequest arequest, Bizgaze.Transact.Opportunities.Requests.Opportunity req, bool IsValidate);
        Task<SelectResponse<Opportunity>> GetOpportunityByOpportunityNoAsync(SelectRequest srequest, string OpportunityNo);
        /// <summary>
        /// Finds one opportunity item by the pair of opportunity id and item id.
        /// </summary>
        Task<SelectResponse<Bizgaze.Transact.Opportunities.Infos.OpportunityItem>> GetOpportunityItembyOpportunityandItemAsync(SelectRequest srequest, long OpportunityId, long ItemId);
    }
}
