/*
 * Reads and saves Dramedex opportunity data over the platform's data layer. Reads build a fresh
 * SelectRequest that copies only the caller's identity and two flags, set a query on the
 * opportunity or item table where needed, and filter by column. SaveOpportunityAsync writes the
 * opportunity and then each of its items inside one transaction, linking items to the saved id,
 * and answers with the opportunity reloaded. SaveCommentsAsync writes a comment against an
 * existing opportunity. The private helpers share the write path: ValuesOf turns properties into
 * lowercased column values, Stamp adds audit columns, Options picks insert or update, and Failed
 * builds the error answer.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using Bizgaze.CRM.Companies.Managers;
using Bizgaze.CRM.Contacts.Managers;
using Bizgaze.Transact.Opportunities.Infos;
using Bizgaze.Transact.Orders.Enums;
using Dramedex.Infos;
using Dramedex.Requests;
using Newtonsoft.Json.Linq;
using Unibase.Data.Sql;
using Unibase.Dependency;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;

namespace Dramedex.Managers
{
    public partial class OpportunityManager : BaseManager, IOpportunityManager
    {
        private const string OpportunityTable = "bizgazetransact_opportunities";
        private const string OpportunityItemTable = "bizgazetransact_opportunityitems";

        // The competitors of the opportunity.
        public async Task<SelectResponse<List<Competitor>>> GetCompetitorsAsync(SelectRequest srequest, long OpportunityId)
        {
            // Only the items are passed on; the select's own status and message are not.
            var competitors = await NewSelectRequest(srequest).AddWhere("opportunityid", OpportunityId).ExecuteAsync<Competitor>();
            return SelectResponse<List<Competitor>>.CreateSuccessResponse("Competitors", competitors.Items);
        }

        // The starting details of an opportunity for an organization or lead: its default contact, its default address
        // as billing and shipping address, the LOB and branch given and the branch's company.
        public async Task<SelectResponse<Opportunity>> GetDetailsAsync(SelectRequest request, long OrganizationId, long LobId, OrderType OrderTypeId, long BranchId, bool IsLead)
        {
            // With IsLead the id belongs to a lead, but it is still looked up as an organization.
            var organization = await DependencyConfig.Resolve<IOrganizationManager>().GetOrganizationByIdAsync(request, OrganizationId);
            if (organization.Result == null)
                return SelectResponse<Opportunity>.CreateErrorResponse("1", (IsLead ? "Lead" : "Organization") + " Not Found");

            // The default address is looked up with the organization id as the contact id. If none
            // is found, both billing and shipping get 0.
            var address = await DependencyConfig.Resolve<IAddressManager>().GetDefaultAddressByContactIdAsync(request, OrganizationId);
            var addressId = address.Result != null ? address.Result.ContactAddressId : 0;
            var branch = await DependencyConfig.Resolve<ICompanyManager>().GetBranchAsync(request, BranchId);

            // IsLead decides which of the two ids is set: for example, IsLead with id 42 gives
            // LeadId 42 and OrganizationId 0. CompanyId is 0 where the branch is not found.
            var details = new Opportunity
            {
                OrganizationId = IsLead ? 0 : OrganizationId,
                LeadId = IsLead ? OrganizationId : 0,
                OrgContactId = organization.Result.DefaultOrgContactId,
                BillingAddressId = addressId,
                ShippingAddressId = addressId,
                LobId = LobId,
                BranchId = BranchId,
                ShipFromAddressId = BranchId,
                CompanyId = branch.Result != null ? branch.Result.CompanyId : 0
            };
            return SelectResponse<Opportunity>.CreateSuccessResponse("Opportunity Details", details);
        }

        // Saves the L360 comment that the payload describes on its opportunity (RefId) and answers the opportunity.
        public async Task<ActionResponse<Opportunity>> SaveCommentsAsync(ActionRequest arequest, ExpandoObject Obj)
        {
            if (Obj == null)
                return ActionResponse<Opportunity>.CreateErrorResponse("1", "No Comment to save");
            // Payload keys map onto L360Comment through a JSON round trip, so names must match its
            // properties as Newtonsoft binds them.
            var comment = JObject.FromObject(Obj).ToObject<L360Comment>();
            if (string.IsNullOrWhiteSpace(comment.CommentBody))
                return ActionResponse<Opportunity>.CreateErrorResponse("1", "Comment can't be empty");

            var srequest = SelectRequest.FromRequest(arequest);
            // RefId must be an existing opportunity's id; refid below is written from the loaded
            // opportunity.
            var opportunity = await GetOpportunityAsync(srequest, "opportunityid", comment.RefId);
            if (opportunity == null)
                return ActionResponse<Opportunity>.CreateErrorResponse("1", "Opportunity Not Found");

            // A zero FromUserId falls back to the caller, and a zero CommentTypeId falls back to
            // CommentType converted to int. createdby and createddate are sent on every save,
            // updates included.
            var values = new Dictionary<string, object>
            {
                { "commentid", comment.CommentId },
                { "parentid", comment.ParentId },
                { "commentbody", comment.CommentBody },
                { "commentsubject", comment.CommentSubject },
                { "fromuserid", comment.FromUserId != 0 ? comment.FromUserId : arequest.Identity.UserId },
                { "refguid", comment.RefGuId },
                { "refid", opportunity.OpportunityId },
                { "messageurl", comment.MessageUrl },
                { "issystemgenerated", comment.IsSystemGenerated },
                { "imageurl", comment.ImageUrl },
                { "installpageid", comment.InstallPageId },
                { "commenttypeid", comment.CommentTypeId != 0 ? comment.CommentTypeId : Convert.ToInt32(comment.CommentType) },
                { "commentsfrom", comment.CommentsFrom },
                { "followers", comment.Followers },
                { "distributoraccountid", comment.DistributorAccountId },
                { "createdby", arequest.Identity.UserId },
                { "createddate", DateTime.UtcNow }
            };
            var options = new EntityOptions
            {
                Id = comment.CommentId,
                IsIdentity = true,
                IsNewEntity = comment.CommentId == 0,
                TableName = "unibase_comments",
                PkColumn = "commentid"
            };
            // CommentId 0 inserts a new comment.
            var saved = await _repository.SaveAsync(arequest, options, values);
            if (saved.Status != ResponseStatus.Success)
                return ActionResponse<Opportunity>.CreateErrorResponse("1", saved.Message);
            // Answers with the opportunity, not the comment.
            return ActionResponse<Opportunity>.CreateSuccessResponse("Comment Saved Successfully", opportunity);
        }

        // Saves the opportunity (insert, or update where OpportunityId is set) with its items and answers it as saved.
        public async Task<ActionResponse<Opportunity>> SaveOpportunityAsync(ActionRequest arequest, Bizgaze.Transact.Opportunities.Requests.Opportunity req, bool IsValidate)
        {
            if (req == null)
                return Failed("No Opportunity to save");
            // Checks run only when IsValidate is set. Every failure is collected, so both failing
            // at once answer "Organization or Lead is Required\nOpportunity Name is Required".
            if (IsValidate)
            {
                var errors = new List<string>();
                if (req.OrganizationId == 0 && req.LeadId == 0)
                    errors.Add("Organization or Lead is Required");
                if (string.IsNullOrWhiteSpace(req.OpportunityName))
                    errors.Add("Opportunity Name is Required");
                if (errors.Count > 0)
                    return Failed(string.Join("\n", errors));
            }

            long opportunityId;
            // The opportunity and its items are written within this transaction.
            using (var transaction = await arequest.BeginTransactionAsync())
            {
                // Every property except the item list becomes a column.
                var values = ValuesOf(req, "OpportunityItems");
                Stamp(arequest, values, req.OpportunityId == 0);
                var saved = await _repository.SaveAsync(arequest, Options(OpportunityTable, "opportunityid", req.OpportunityId), values);
                // Returning here leaves the using block before the commit.
                if (saved.Status != ResponseStatus.Success)
                    return Failed(saved.Message);
                opportunityId = saved.Result;

                // A null item list saves only the opportunity.
                foreach (var item in req.OpportunityItems ?? new List<Bizgaze.Transact.Opportunities.Requests.OpportunityItem>())
                {
                    // Set before saving so that a new opportunity's items point at its new id.
                    item.OpportunityId = opportunityId;
                    var itemValues = ValuesOf(item);
                    Stamp(arequest, itemValues, item.OpportunityItemId == 0);
                    var savedItem = await _repository.SaveAsync(arequest, Options(OpportunityItemTable, "opportunityitemid", item.OpportunityItemId), itemValues);
                    if (savedItem.Status != ResponseStatus.Success)
                        return Failed(savedItem.Message);
                    // Written back so the caller's request holds the saved item ids.
                    item.OpportunityItemId = savedItem.Result;
                }

                // Commits only a transaction begun here; one already open on the request is left
                // to its owner.
                if (transaction.StartedLocal)
                    await arequest.CommitTransactionAsync();
            }

            req.OpportunityId = opportunityId;
            // Reloaded with a fresh select so the answer shows the row as stored.
            var opportunity = await GetOpportunityAsync(SelectRequest.FromRequest(arequest), "opportunityid", opportunityId);
            return ActionResponse<Opportunity>.CreateSuccessResponse("Opportunity Saved Successfully", opportunity);
        }

        // The opportunity of the number given; Result null where there is none.
        public async Task<SelectResponse<Opportunity>> GetOpportunityByOpportunityNoAsync(SelectRequest srequest, string OpportunityNo)
        {
            // A missing opportunity still answers success, with Result null and a message saying
            // so.
            var opportunity = await GetOpportunityAsync(srequest, "opportunityno", OpportunityNo);
            return SelectResponse<Opportunity>.CreateSuccessResponse(opportunity == null ? "Opportunity Not Found" : "Opportunity", opportunity);
        }

        // The opportunity's item of the item given; Result null where there is none.
        public Task<SelectResponse<OpportunityItem>> GetOpportunityItembyOpportunityandItemAsync(SelectRequest srequest, long OpportunityId, long ItemId)
        {
            var select = NewSelectRequest(srequest);
            // Selects every column of the item table, filtered by opportunity and item.
            select.Query = new Select().From(OpportunityItemTable).AllColumns();
            return select.AddWhere("opportunityid", OpportunityId).AddWhere("itemid", ItemId).ExecuteAsync<OpportunityItem>();
        }

        /// <summary>
        /// Returns the Result of a select on one column and value over the opportunity table, or
        /// null where none matches.
        /// </summary>
        private static async Task<Opportunity> GetOpportunityAsync(SelectRequest srequest, string column, object value)
        {
            var select = NewSelectRequest(srequest);
            select.Query = new Select().From(OpportunityTable).AllColumns();
            return (await select.AddWhere(column, value).ExecuteAsync<Opportunity>()).Result;
        }

        /// <summary>
        /// Uses error code "417" with Status forced to Failed.
        /// </summary>
        private static ActionResponse<Opportunity> Failed(string message)
        {
            var response = ActionResponse<Opportunity>.CreateErrorResponse("417", message);
            response.Status = ResponseStatus.Failed;
            return response;
        }

        /// <summary>
        /// Property names become lowercased keys. Names in skip must match exactly, including case,
        /// e.g. "OpportunityItems".
        /// </summary>
        private static Dictionary<string, object> ValuesOf(object source, params string[] skip) =>
            source.GetType().GetProperties()
                .Where(p => !skip.Contains(p.Name))
                .ToDictionary(p => p.Name.ToLower(), p => p.GetValue(source));

        /// <summary>
        /// Adds created columns only for new rows and last-updated columns always, all with the
        /// caller's user id and the UTC time.
        /// </summary>
        private static void Stamp(ActionRequest arequest, Dictionary<string, object> values, bool isNew)
        {
            if (isNew)
            {
                values["createdby"] = arequest.Identity.UserId;
                values["createddate"] = DateTime.UtcNow;
            }
            values["lastupdatedby"] = arequest.Identity.UserId;
            values["lastupdateddate"] = DateTime.UtcNow;
        }

        /// <summary>
        /// Id 0 marks an insert with an identity key.
        /// </summary>
        private static EntityOptions Options(string table, string pkColumn, long id) => new EntityOptions
        {
            Id = id,
            IsIdentity = true,
            IsNewEntity = id == 0,
            TableName = table,
            PkColumn = pkColumn
        };

        /// <summary>
        /// Copies only the identity and the two flags.
        /// </summary>
        private static SelectRequest NewSelectRequest(SelectRequest request) =>
            new SelectRequest { Identity = request.Identity, IsSecDataEnabled = request.IsSecDataEnabled, IsCommonRequest = request.IsCommonRequest };
    }
}
