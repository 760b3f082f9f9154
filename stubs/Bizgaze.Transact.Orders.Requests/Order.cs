// Stand-in for the Bizgaze/Unibase platform: the request that saves an order with its items.
using System;
using System.Collections.Generic;
using Bizgaze.Transact.Invoices.Enums;
using Bizgaze.Transact.Orders.Enums;

namespace Bizgaze.Transact.Orders.Requests
{
    public partial class Order
    {
        public long OrderId { get; set; }
        public string OrderNo { get; set; }
        public DateTime OrderDate { get; set; }
        public DateTime DueDate { get; set; }
        public string RefId { get; set; }
        public string RefNo { get; set; }
        public DateTime RefDate { get; set; }
        public string Notes { get; set; }
        public long OrganizationId { get; set; }
        public long OrgContactId { get; set; }
        public long LobId { get; set; }
        public long BranchId { get; set; }
        public long CompanyId { get; set; }
        public long InstalledAppId { get; set; }
        public long SalesPersonId { get; set; }
        public long SeriesId { get; set; }
        public long PaymentTermId { get; set; }
        public long PaymentMethodId { get; set; }
        public long ShippingAddressId { get; set; }
        public long BillingAddressId { get; set; }
        public long ShipFromAddressId { get; set; }
        public long BillFromAddressId { get; set; }
        public InvoiceMode OrderMode { get; set; }
        public OrderStatus OrderStatus { get; set; }
        public OrderType OrderType { get; set; }
        public long OrderTypeId { get; set; }
        public decimal TotalAmount { get; set; }
        public bool IsPointsOrder { get; set; }
        public List<OrderItem> OrderItems { get; set; } = new List<OrderItem>();
    }
}
