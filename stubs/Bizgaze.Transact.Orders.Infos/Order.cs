// Stand-in for the Bizgaze/Unibase platform: an order as read from bizgazetransact_orders.
namespace Bizgaze.Transact.Orders.Infos
{
    public partial class Order
    {
        public long OrderId { get; set; }
        public long StageId { get; set; }
        public long OrgContactId { get; set; }
        public long LobId { get; set; }
        public long BranchId { get; set; }
        public long CompanyId { get; set; }
        public long InstalledAppId { get; set; }
        public long SalesPersonId { get; set; }
        public long SeriesId { get; set; }
        public long PaymentTermId { get; set; }
        public long ShippingAddressId { get; set; }
        public long BillingAddressId { get; set; }
        public long ShipFromAddressId { get; set; }
        public long BillFromAddressId { get; set; }
    }
}
