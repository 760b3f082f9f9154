// Stand-in for the Bizgaze/Unibase platform: an order item as read from bizgazetransact_orderitems.
namespace Bizgaze.Transact.Orders.Infos
{
    public partial class OrderItem
    {
        public long OrderItemId { get; set; }
        public long OrderId { get; set; }
        public long ItemId { get; set; }
        public string SKU { get; set; }
        public long OrderItemStatusId { get; set; }
        public decimal Packs { get; set; }
        public decimal Pieces { get; set; }
        public decimal Quantity { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal DiscountValue { get; set; }
        public decimal DiscountPercent { get; set; }
        public decimal RowDiscount { get; set; }
        public decimal RowTotal { get; set; }
        public string Description { get; set; }
        public bool ExchangeDC { get; set; }
        public bool IsFoc { get; set; }
        public string SourceName { get; set; }
    }
}
