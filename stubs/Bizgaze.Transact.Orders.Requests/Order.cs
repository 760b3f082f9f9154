// Stand-in for the Bizgaze/Unibase platform: the request that saves an order with its items (a read order's shape, and more).
using System;
using System.Collections.Generic;
using Bizgaze.Transact.Invoices.Enums;
using Bizgaze.Transact.Orders.Enums;

namespace Bizgaze.Transact.Orders.Requests
{
    public partial class Order : Infos.Order
    {
        public string OrderNo { get; set; }
        public DateTime OrderDate { get; set; }
        public DateTime DueDate { get; set; }
        public string RefId { get; set; }
        public string RefNo { get; set; }
        public DateTime RefDate { get; set; }
        public string Notes { get; set; }
        public long OrganizationId { get; set; }
        public long PaymentMethodId { get; set; }
        public InvoiceMode OrderMode { get; set; }
        public OrderStatus OrderStatus { get; set; }
        public OrderType OrderType { get; set; }
        public long OrderTypeId { get; set; }
        public decimal TotalAmount { get; set; }
        public bool IsPointsOrder { get; set; }
        public List<OrderItem> OrderItems { get; set; } = new List<OrderItem>();
    }
}
