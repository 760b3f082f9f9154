// Stand-in for the Bizgaze/Unibase platform: one item of an opportunity being saved (a read item's shape, and more).
namespace Bizgaze.Transact.Opportunities.Requests
{
    public partial class OpportunityItem : Infos.OpportunityItem
    {
        public string ItemName { get; set; }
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
    }
}
