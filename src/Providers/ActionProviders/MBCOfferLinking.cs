/*
 * Links an offer to a contact for a date range and agreement period. Request fields are parsed
 * first, and the offer's owner is looked up. The offer contact is then saved under an admin
 * identity generated for that owner, and the offer-group exclusion step runs for the contact.
 * Finally, a matching offer-contact row is inserted under the caller's own tenant and user, inside
 * the request's transaction. Any failure before the insert returns an error response and skips the
 * commit.
 */
using Bizgaze.Transact.Enums.OfferGroupInformation;
using Bizgaze.Transact.Offers.Infos;
using Bizgaze.Transact.Offers.Managers;
using Bizgaze.Transact.Offers.Requests;
using Bizgaze.Transact.Offers.Requests.Criteria;
using Bizgaze.Transact.Offers.Responses;
using Dramedex.Data;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using Unibase.Data.Enums;
using Unibase.Data.Sql;
using Unibase.Data.Sql.ComplexTypeHandlers;
using Unibase.Data.Utility;
using Unibase.Dependency;
using Unibase.Platform.Common.Managers;
using Unibase.Platform.Data;
using Unibase.Platform.Forms.Providers;
using Unibase.Security.Principal;

namespace Dramedex.Providers.ActionProviders
{
    /// <summary>
    /// Registered as a form action; the properties below only supply its identity and metadata to
    /// the form action framework.
    /// </summary>
    public class MBCOfferLinking : BaseFormActionProvider, IFormActionProvider
    {
        public string ControllerClass
        {
            get
            {
                return "Dramedex.Providers.ActionProviders.MBCOfferLinking";
            }
        }

        public string FormActionName
        {
            get
            {
                return "MBCOfferLinking";
            }
        }

        public string Description
        {
            get
            {
                return "MBCOfferLinking ActionProvider";
            }
        }

        public Unibase.Platform.Keys.UniqueKey UniqueId
        {
            get
            {
                return Transact.Actions.MBCOfferLinking;
            }
        }

        public int ActionType
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Uses the same key as UniqueId, so this action applies only to itself.
        /// </summary>
        public List<Unibase.Platform.Keys.UniqueKey> AppliedApps
        {
            get
            {
                return new List<Unibase.Platform.Keys.UniqueKey> { Transact.Actions.MBCOfferLinking };
            }
        }

        /// <summary>
        /// Returns a success response whose PkValue is the provider's DefaultPKValue. The only
        /// error responses are for a missing owner identity or a null save result.
        /// </summary>
        public async Task<ActionResponse<FormActionResponse>> ExecuteAsync(ActionRequest request, FormActionProviderObject providerObject)
        {
            var keyField = providerObject.IdValue;
            IDictionary<string, dynamic> obj = providerObject.RequestObject;

            var docParameters = providerObject.DocParametersList;

            var defaultPkValue = providerObject.DefaultPKValue;

            // Everything below runs in the request's transaction, and the raw insert uses the
            // connection taken from the same request.
            using (var transaction = await request.BeginTransactionAsync())
            {
                var selectRequest = SelectRequest.FromRequest(request);
                var conn = GetConnection(request);

                // The keys offerid, offergroupid, contactid, fromdate, todate, agreementstartdate
                // and agreementenddate must all be present. A missing key or a value that Convert
                // cannot parse throws instead of returning an error response.
                var offerid = obj["offerid"].ToString();
                var offergroupid = obj["offergroupid"].ToString();
                var contactid = obj["contactid"].ToString();

                var offerGroupId = Convert.ToInt64(offergroupid);

                var contactId = Convert.ToInt64(contactid);

                var offerId = Convert.ToInt64(offerid);

                var fromdate = obj["fromdate"].ToString();

                var todate = obj["todate"].ToString();

                var agreementStartDate = obj["agreementstartdate"].ToString();

                var agreementEndDate = obj["agreementenddate"].ToString();

                var _offerManager = DependencyConfig.Resolve<IOfferManager>();

                // The offer id is concatenated into the query text; for offer 42 the query ends in
                // "where offerid=42".
                var query_getownerId = "select ownerid from bizgazetransact_offers where offerid=" + offerId;

                var selectQuery_getownerId = new Select().FromQuery(query_getownerId).AllColumns();

                var info_getownerId = await GetDataTableAsync(selectRequest, selectQuery_getownerId, null);
                // The first row is read without checking the row count, so the offer is expected
                // to exist.
                var ownerid = info_getownerId.Rows[0]["ownerid"];

                // The four dates are parsed from their string forms with Convert.ToDateTime, which
                // uses the current culture.
                Bizgaze.Transact.Offers.Requests.OfferContact offerContact = new Bizgaze.Transact.Offers.Requests.OfferContact();

                offerContact.OrganizationId = contactId;

                offerContact.OfferId = offerId;

                offerContact.FromDate = Convert.ToDateTime(fromdate);

                offerContact.ToDate = Convert.ToDateTime(todate);

                offerContact.AgreementStartDate = Convert.ToDateTime(agreementStartDate);

                offerContact.AgreementEndDate = Convert.ToDateTime(agreementEndDate);

                var _userManager = DependencyConfig.Resolve<IUserManager>();

                var _commonManager = DependencyConfig.Resolve<ICommonManager>();
                var request_userauthentication = new ActionRequest();

                request_userauthentication.Identity = request.Identity;

                request_userauthentication.IsCommonRequest = true;

                var selectRequest_userauthentication = SelectRequest.FromRequest(request_userauthentication);

                // The save below needs an admin identity for the offer's owner rather than the
                // calling user.
                var identity = await _userManager.GenerateAdminAuthenticationAsync(ownerid);

                long offerContactId = 0;

                if (identity == null)
                {
                    // Returning here leaves the using block before the commit step, so nothing
                    // from this request is committed.
                    return ActionResponse<FormActionResponse>.CreateErrorResponse("1", ("Generate Identity failed for Tenant - " + ownerid));
                }
                else
                {
                    var request_userauthentication_impersonate = new ActionRequest();

                    request_userauthentication_impersonate.Identity = identity;

                    // The new request carries only the owner's identity, so the save runs under
                    // the owner. A null Result is reported as a duplicate link.
                    var saveResponse = await _offerManager.SaveOfferContactAsync(request_userauthentication_impersonate, offerContact);

                    if (saveResponse.Result != null)
                    {
                        offerContactId = saveResponse.Result.OfferContactId;
                    }
                    else
                    {
                        return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "Offer Already Exists");
                    }

                    // Runs only after a successful save, using the same owner identity and the
                    // contact, offer and group ids.
                    await _offerManager.ExcludeofferMBCMCCMTCAsync(request_userauthentication_impersonate, contactId, offerId, offerGroupId);

                    request_userauthentication_impersonate = null;
                }

                // Writes a second copy of the link under the caller's tenant, reusing the saved
                // OfferContactId so both rows share an id. All dates are cut to yyyy-MM-dd, which
                // drops the time of day. Status is 1, additional amount 0, manual flag false,
                // notes empty, and ownerid is the owner found above.
                var query = "insert into bizgazetransact_offercontacts(offercontactid," +
                                                   "agreementenddate,agreementstartdate," +
                                                   "lastupdatedby, lastupdateddate, createddate, " +
                                                   "statusid, versionguid,tenantid, createdby, additionalamount, " +
                                                   "ismanualcontact, additionalnotes, todate, fromdate, offerid, organizationid,ownerid) values ("
                                                   + offerContactId + ",'"
                                                   + Convert.ToDateTime(agreementEndDate).ToString("yyyy-MM-dd") + "','"
                                                   + Convert.ToDateTime(agreementStartDate).ToString("yyyy-MM-dd") + "',"
                                                   + selectRequest.Identity.UserId + ",'"
                                                   + DateTime.Now.ToString("yyyy-MM-dd") + "','"
                                                   + DateTime.Now.ToString("yyyy-MM-dd") + "',1,'"
                                                   + Guid.NewGuid().ToString() + "',"
                                                   + selectRequest.Identity.TenantId + ","
                                                   + selectRequest.Identity.UserId + ",0,false,'','"
                                                   + Convert.ToDateTime(todate).ToString("yyyy-MM-dd") + "','"
                                                   + Convert.ToDateTime(fromdate).ToString("yyyy-MM-dd") + "'," + offerId + ","
                                                   + contactId + ","
                                                   + Convert.ToInt32(ownerid) + ") ";

                // The result is not checked, so the success response below does not depend on it.
                var actionResponse = await _dbContext.ExecuteAsync(conn, query, InstructionType.Sql, null);


                // Commits only when this call opened the transaction; when an outer caller started
                // it, that caller commits.
                if (transaction.StartedLocal)
                {
                    await request.CommitTransactionAsync();
                }
                // No object is returned, only the default primary key value.
                var response = new FormActionResponse();
                response.Obj = null;
                response.PkValue = defaultPkValue;
                return ActionResponse<FormActionResponse>.CreateSuccessResponse("Offer Linking Successfully", response);
            }
        }
    }
}
