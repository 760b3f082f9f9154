/*
 * Serves Dramedex lookups and saves through the platform's data layer. It resolves a distributor's
 * tenant identity via the source, organization and user managers, reads AR base points, item
 * settings and customers, and reads and saves meeting invitations. Reads that build a new
 * SelectRequest copy only the identity and its two flags from the caller's request. Saves go
 * through the repository, with id 0 meaning insert.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Bizgaze.CRM.Contacts.Managers;
using Dramedex.Infos;
using Dramedex.Requests;
using Newtonsoft.Json;
using Unibase.Data;
using Unibase.Data.Enums;
using Unibase.Data.Expressions;
using Unibase.Data.Sorting;
using Unibase.Data.Sql;
using Unibase.Dependency;
using Unibase.Platform.Common.Managers;
using Unibase.Platform.Data;
using Unibase.Platform.Integrations.Managers;
using Unibase.Platform.Managers;
using Unibase.Security.Principal;

namespace Dramedex.Managers
{
    public partial class DramedexManager : BaseManager, IDramedexManager
    {
        // The distributor's tenant identity for a source value, by the path the L360 pre actions take: the sync setting of the
        // identity's source, the organization of its guid, that organization's assigned tenant, that tenant's identity.
        public async Task<ActionResponse<AppIdentity>> GetDistibutorIdentityForL360Async(ActionRequest arequest, string sourcevalue)
        {
            var srequest = SelectRequest.FromRequest(arequest);
            // Looked up by the identity's SourceId and the given value. If none is found, the
            // method returns an error before making any other call.
            var syncSetting = await DependencyConfig.Resolve<ISourceManager>().GetSyncSettingAsync(srequest, srequest.Identity.SourceId, sourcevalue);
            if (syncSetting.Result == null)
                return ActionResponse<AppIdentity>.CreateErrorResponse("1", "Please Enter Valid SourceName Or DistributorAccountId");

            // The sync setting's RefGuid names the organization.
            var organization = await DependencyConfig.Resolve<IOrganizationManager>().GetOrganizationByGuidAsync(srequest, syncSetting.Result.RefGuid);
            if (organization.Result == null)
                return ActionResponse<AppIdentity>.CreateErrorResponse("1", "Distributor Organization Not Found - " + sourcevalue);

            // Zero means no tenant was assigned.
            var tenantId = organization.Result.AssaignedTenantId;
            if (tenantId == 0)
                return ActionResponse<AppIdentity>.CreateErrorResponse("1", "Distributor has no Tenant - " + sourcevalue);

            // Signs in as that tenant's admin; the answer's message is the identity's name.
            var identity = await DependencyConfig.Resolve<IUserManager>().GenerateAdminAuthenticationAsync(tenantId);
            if (identity == null)
                return ActionResponse<AppIdentity>.CreateErrorResponse("1", "Generate Identity failed for Tenant - " + tenantId);
            return ActionResponse<AppIdentity>.CreateSuccessResponse(identity.Name, identity);
        }

        // The base points of the latest AR setting; zero where none is set.
        public async Task<decimal> GetARBasePointsAsync(SelectRequest srequest)
        {
            // Sorted newest first by arsettingid, so the scalar read is the latest setting's base
            // points.
            var select = new Select().From("dramedex_arsettings").Columns("basepoints")
                .OrderBy(new SortList { new Sort("arsettingid", SortOrder.Desc) });
            return await _dbContext.ExecuteScalarAsync<decimal>(GetConnection(srequest), select.ToString(), InstructionType.Text, select.GetParameters(SqlDialect.Default()));
        }

        // The items of the AR points order: item, points, auto-order quantity.
        public async Task<SelectResponse<List<ARItemSettings>>> GetARItemSettingsAsync(SelectRequest srequest)
        {
            // Queries with a fresh request, so nothing from srequest beyond the identity and the
            // two flags carries over.
            var items = await NewSelectRequest(srequest).ExecuteAsync<ARItemSettings>();
            return SelectResponse<List<ARItemSettings>>.CreateSuccessResponse("AR Item Settings", items.Items);
        }

        // Whether the customer whose assigned tenant is given is an AR customer.
        public async Task<bool> IsCustomerIsARAsync(SelectRequest srequest, long AssignedTenantId)
        {
            // Any count above zero counts as AR.
            var select = new Select().From("dramedex_arcustomers").SelectCount().Where("assignedtenantid", AssignedTenantId);
            var count = await _dbContext.ExecuteScalarAsync<long>(GetConnection(srequest), select.ToString(), InstructionType.Text, select.GetParameters(SqlDialect.Default()));
            return count > 0;
        }

        // The meeting's invitations of a contact, as JSON text (a list of rows).
        public async Task<SelectResponse> GetInvitePeopleAsync(SelectRequest request, long MeetingId, long ContactId)
        {
            var select = new Select().From("mobilcommunications_invitepeople")
                .Columns("invitepeopleid", "meetingid", "contactid", "installedappid")
                .Where(Exp.Eq("meetingid", MeetingId) & Exp.Eq("contactid", ContactId))
                .OrderBy(new SortList { new Sort("invitepeopleid") });
            var table = await GetDataTableAsync(request, select, select.GetParameters(SqlDialect.Default()));
            // Each row becomes a map from column name to value, with DBNull turned into null so
            // the JSON shows null. No rows gives "[]".
            var rows = table.Rows.Cast<DataRow>()
                .Select(r => table.Columns.Cast<DataColumn>().ToDictionary(c => c.ColumnName, c => r[c] == DBNull.Value ? null : r[c]))
                .ToList();
            // The result is JSON text, not a list.
            return SelectResponse.CreateSuccessResponse("Invite People", JsonConvert.SerializeObject(rows));
        }

        // Inserts the invitation, or updates it where InvitePeopleId is set.
        public async Task<ActionResponse> SaveInvitePeopleAsync(ActionRequest request, InvitePeople obj)
        {
            if (obj == null)
                return ActionResponse.CreateErrorResponse("1", "No Invite People to save");

            // Id 0 inserts. The last-updated columns are sent on every save.
            var isNew = obj.InvitePeopleId == 0;
            var values = new Dictionary<string, object>
            {
                { "invitepeopleid", obj.InvitePeopleId },
                { "meetingid", obj.MeetingId },
                { "contactid", obj.ContactId },
                { "installedappid", obj.InstalledappId },
                { "lastupdatedby", request.Identity.UserId },
                { "lastupdateddate", DateTime.UtcNow }
            };
            // Created columns are sent only on insert, so an update leaves them out.
            if (isNew)
            {
                values["createdby"] = request.Identity.UserId;
                values["createddate"] = DateTime.UtcNow;
            }
            var options = new EntityOptions
            {
                Id = obj.InvitePeopleId,
                IsIdentity = true,
                IsNewEntity = isNew,
                TableName = "mobilcommunications_invitepeople",
                PkColumn = "invitepeopleid"
            };
            var saved = await _repository.SaveAsync(request, options, values);
            if (saved.Status != ResponseStatus.Success)
                return ActionResponse.CreateErrorResponse("1", saved.Message);
            // The result is whatever the repository's save answers.
            return ActionResponse.CreateSuccessResponse("Invite People Saved Successfully", saved.Result);
        }

        /// <summary>
        /// Copies only the identity, IsSecDataEnabled and IsCommonRequest.
        /// </summary>
        private static SelectRequest NewSelectRequest(SelectRequest request) =>
            new SelectRequest { Identity = request.Identity, IsSecDataEnabled = request.IsSecDataEnabled, IsCommonRequest = request.IsCommonRequest };
    }
}
