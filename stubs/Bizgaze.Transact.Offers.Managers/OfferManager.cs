// Stand-in for the Bizgaze/Unibase platform: the offer manager, over bizgazetransact_offers and bizgazetransact_offercontacts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bizgaze.Transact.Offers.Infos;
using Unibase.Data;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;

namespace Bizgaze.Transact.Offers.Managers
{
    public partial interface IOfferManager : IManager
    {
        Task<ActionResponse<OfferContact>> SaveOfferContactAsync(ActionRequest request, Requests.OfferContact offerContact);
        Task<ActionResponse> ExcludeofferMBCMCCMTCAsync(ActionRequest request, long contactId, long offerId, long offerGroupId);
    }

    public partial class OfferManager : BaseManager, IOfferManager
    {
        // Status of an offer contact (statusid).
        private const long Active = 1;
        private const long Excluded = 2;

        // Links the offer to the organization (statusid 1, active) in the request's database. Where the organization already has
        // that offer active: an error, Result null.
        public Task<ActionResponse<OfferContact>> SaveOfferContactAsync(ActionRequest request, Requests.OfferContact offerContact)
        {
            var connection = GetConnection(request);
            var keys = new List<Parameter>
            {
                new Parameter("@offerid", offerContact.OfferId),
                new Parameter("@organizationid", offerContact.OrganizationId),
                new Parameter("@statusid", Active)
            };
            var existing = Convert.ToInt64(UnibaseData.Scalar(connection,
                "SELECT count(*) FROM bizgazetransact_offercontacts WHERE offerid = @offerid AND organizationid = @organizationid AND statusid = @statusid", keys));
            if (existing > 0)
                return Task.FromResult(ActionResponse<OfferContact>.CreateErrorResponse("1", "Offer Already Exists"));
            var ownerId = UnibaseData.Scalar(connection, "SELECT ownerid FROM bizgazetransact_offers WHERE offerid = @offerid", keys);
            var now = DateTime.UtcNow;
            UnibaseData.Execute(connection,
                "INSERT INTO bizgazetransact_offercontacts (offerid, organizationid, fromdate, todate, agreementstartdate, agreementenddate, statusid, " +
                "ownerid, tenantid, versionguid, additionalamount, ismanualcontact, additionalnotes, createdby, createddate, lastupdatedby, lastupdateddate) " +
                "VALUES (@offerid, @organizationid, @fromdate, @todate, @agreementstartdate, @agreementenddate, @statusid, " +
                "@ownerid, @tenantid, @versionguid, 0, 0, '', @userid, @now, @userid, @now)",
                new List<Parameter>(keys)
                {
                    new Parameter("@fromdate", offerContact.FromDate),
                    new Parameter("@todate", offerContact.ToDate),
                    new Parameter("@agreementstartdate", offerContact.AgreementStartDate),
                    new Parameter("@agreementenddate", offerContact.AgreementEndDate),
                    new Parameter("@ownerid", ownerId == null || ownerId == DBNull.Value ? request.Identity.TenantId : ownerId),
                    new Parameter("@tenantid", request.Identity.TenantId),
                    new Parameter("@versionguid", Guid.NewGuid()),
                    new Parameter("@userid", request.Identity.UserId),
                    new Parameter("@now", now)
                });
            var saved = UnibaseData.MapRows<OfferContact>(UnibaseData.Query(connection,
                "SELECT * FROM bizgazetransact_offercontacts WHERE offerid = @offerid AND organizationid = @organizationid AND statusid = @statusid " +
                "ORDER BY offercontactid DESC LIMIT 1", keys)).FirstOrDefault();
            return Task.FromResult(ActionResponse<OfferContact>.CreateSuccessResponse("Offer Contact Saved Successfully", saved));
        }

        // The contact keeps one offer of an offer group: its other active offers of the group are excluded (statusid 2).
        public Task<ActionResponse> ExcludeofferMBCMCCMTCAsync(ActionRequest request, long contactId, long offerId, long offerGroupId)
        {
            var count = UnibaseData.Execute(GetConnection(request),
                "UPDATE bizgazetransact_offercontacts SET statusid = @excluded, lastupdatedby = @userid, lastupdateddate = @now " +
                "WHERE organizationid = @organizationid AND offerid <> @offerid AND statusid = @active " +
                "AND offerid IN (SELECT offerid FROM bizgazetransact_offers WHERE offergroupid = @offergroupid)",
                new List<Parameter>
                {
                    new Parameter("@excluded", Excluded),
                    new Parameter("@active", Active),
                    new Parameter("@userid", request.Identity.UserId),
                    new Parameter("@now", DateTime.UtcNow),
                    new Parameter("@organizationid", contactId),
                    new Parameter("@offerid", offerId),
                    new Parameter("@offergroupid", offerGroupId)
                });
            return Task.FromResult(ActionResponse.CreateSuccessResponse(count + " offers excluded", count));
        }
    }
}
