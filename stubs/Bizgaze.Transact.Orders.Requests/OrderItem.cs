// Stand-in for the Bizgaze/Unibase platform: one item of an order being saved.
namespace Bizgaze.Transact.Orders.Requests
{
    public partial class OrderItem
    {
        public long OrderItemId { get; set; }
        public long ItemId { get; set; }
        public long OrderItemStatusId { get; set; }
        public decimal Packs { get; set; }
        public decimal Pieces { get; set; }
        public decimal Quantity { get; set; }
        public decimal UnitPrice { get; set; }
    }
}
