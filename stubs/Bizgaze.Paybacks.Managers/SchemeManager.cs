// Stand-in for the Bizgaze/Unibase platform: loyalty points given to an organization (bizgazepaybacks_loyaltypoints).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Unibase.Data;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;

namespace Bizgaze.Paybacks.Managers
{
    public partial interface ISchemeManager : IManager
    {
        Task<ActionResponse<long>> SaveLoyaltyPointsAsync(ActionRequest request, long organizationId, decimal points);
    }

    public partial class SchemeManager : BaseManager, ISchemeManager
    {
        // Credits the points to the organization; an error where the organization does not exist.
        public async Task<ActionResponse<long>> SaveLoyaltyPointsAsync(ActionRequest request, long organizationId, decimal points)
        {
            var connection = GetConnection(request);
            var parameters = new List<Parameter> { new Parameter("@organizationid", organizationId), new Parameter("@points", points),
                new Parameter("@createddate", DateTime.UtcNow) };
            var exists = Convert.ToInt64(UnibaseData.Scalar(connection,
                "SELECT count(*) FROM bizgazecrm_organizations WHERE organizationid = @organizationid", parameters)) > 0;
            if (!exists)
            {
                return ActionResponse<long>.CreateErrorResponse("1", "Organization " + organizationId + " not found");
            }
            await _dbContext.ExecuteAsync(connection,
                "INSERT INTO bizgazepaybacks_loyaltypoints (organizationid, points, createddate) VALUES (@organizationid, @points, @createddate)",
                Unibase.Data.Enums.InstructionType.Text, parameters);
            var id = Convert.ToInt64(UnibaseData.Scalar(connection, "SELECT max(loyaltypointid) FROM bizgazepaybacks_loyaltypoints", null));
            return ActionResponse<long>.CreateSuccessResponse("Loyalty points saved", id);
        }
    }
}
