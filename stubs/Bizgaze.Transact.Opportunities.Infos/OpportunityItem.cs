// Stand-in for the Bizgaze/Unibase platform: an opportunity item as read from bizgazetransact_opportunityitems.
namespace Bizgaze.Transact.Opportunities.Infos
{
    public partial class OpportunityItem
    {
        public long OpportunityItemId { get; set; }
        public long OpportunityId { get; set; }
        public long ItemId { get; set; }
        public long AlternateUnitId { get; set; }
        public decimal DefaultSize { get; set; }
        public decimal DiscountAmount { get; set; }
        public long DiscountGroupId { get; set; }
        public decimal DiscountPercent { get; set; }
        public decimal DiscountValue { get; set; }
        public bool ExchangeDC { get; set; }
        public decimal ExpectedPrice { get; set; }
        public bool HideOnInvoice { get; set; }
        public bool IsAfterTax { get; set; }
        public bool IsFoc { get; set; }
        public decimal UnitPrice { get; set; }
    }
}
