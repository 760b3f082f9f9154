// Stand-in for the Bizgaze/Unibase platform: an order item as read from bizgazetransact_orderitems (an item to save, and more).
namespace Bizgaze.Transact.Orders.Infos
{
    public partial class OrderItem : Requests.OrderItem
    {
        public long OrderId { get; set; }
        public string SKU { get; set; }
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
