// Stand-in for the Bizgaze/Unibase platform: one item of an opportunity being saved.
namespace Bizgaze.Transact.Opportunities.Requests
{
    public partial class OpportunityItem
    {
        public long OpportunityItemId { get; set; }
        public long OpportunityId { get; set; }
        public long ItemId { get; set; }
        public string ItemName { get; set; }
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
        public decimal OptOutAmount { get; set; }
        public decimal Packs { get; set; }
        public decimal Pieces { get; set; }
        public long PriceListId { get; set; }
        public long PriceTypeId { get; set; }
        public decimal Quantity { get; set; }
        public long RefItemId { get; set; }
        public string RefItemIds { get; set; }
        public string RefNo { get; set; }
        public decimal TaxTotal { get; set; }
        public decimal RowTotal { get; set; }
        public decimal UnitPrice { get; set; }
    }
}
