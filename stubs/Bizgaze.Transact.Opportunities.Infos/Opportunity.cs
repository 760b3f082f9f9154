// Stand-in for the Bizgaze/Unibase platform: an opportunity as read from bizgazetransact_opportunities.
using System;

namespace Bizgaze.Transact.Opportunities.Infos
{
    public partial class Opportunity
    {
        public long OpportunityId { get; set; }
        public string OpportunityNo { get; set; }
        public string OpportunityName { get; set; }
        public DateTime OpportunityDate { get; set; }
        public DateTime ExpiryDate { get; set; }
        public string RefNo { get; set; }
        public long OpportunityTypeId { get; set; }
        public long OrganizationId { get; set; }
        public long LeadId { get; set; }
        public long RenewalOpportunityId { get; set; }
        public long LobId { get; set; }
        public long BranchId { get; set; }
        public long CompanyId { get; set; }
        public long SalesPersonId { get; set; }
        public long SeriesId { get; set; }
        public long InstalledAppId { get; set; }
        public long FormId { get; set; }
        public long BillingAddressId { get; set; }
        public long ShippingAddressId { get; set; }
        public long ShipFromAddressId { get; set; }
        public decimal DistributorYearlyGrossMargin { get; set; }
        public long InventoryApplyType { get; set; }
        public decimal Volume { get; set; }
    }
}
