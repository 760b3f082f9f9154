// Stand-in for the Bizgaze/Unibase platform: the request that saves an opportunity with its items.
using System;
using System.Collections.Generic;

namespace Bizgaze.Transact.Opportunities.Requests
{
    public partial class Opportunity
    {
        public long OpportunityId { get; set; }
        public string OpportunityName { get; set; }
        public long OpportunityTypeId { get; set; }
        public long OpportunityType { get; set; }
        public long OpportunitySubType { get; set; }
        public DateTime OpportunityDate { get; set; }
        public DateTime CloseDate { get; set; }
        public DateTime ExpiryDate { get; set; }
        public string RefNo { get; set; }
        public string Description { get; set; }
        public long LeadId { get; set; }
        public long OrganizationId { get; set; }
        public long OrgContactId { get; set; }
        public long CompanyId { get; set; }
        public long BranchId { get; set; }
        public long LobId { get; set; }
        public long SalesPersonId { get; set; }
        public long StageId { get; set; }
        public long RenewalOpportunityId { get; set; }
        public long ShipFromAddressId { get; set; }
        public long ShippingAddressId { get; set; }
        public long BillingAddressId { get; set; }
        public decimal EstimatedYearlyConsumpton { get; set; }
        public decimal DistributorYearlyGrossMargin { get; set; }
        public decimal FlagshipVolume { get; set; }
        public decimal PremiumVolume { get; set; }
        public decimal StandardVolume { get; set; }
        public decimal OemVolume { get; set; }
        public decimal GreaseVolume { get; set; }
        public decimal Volume { get; set; }
        public long EMLocalMarketingProgramId { get; set; }
        public long MarketingProgramId { get; set; }
        public string DistributorMarketingProgram { get; set; }
        public bool RecurringOpportunity { get; set; }
        public long RecurTenure { get; set; }
        public long RecurTenureTypeId { get; set; }
        public long RecurIterations { get; set; }
        public List<OpportunityItem> OpportunityItems { get; set; } = new List<OpportunityItem>();
    }
}
