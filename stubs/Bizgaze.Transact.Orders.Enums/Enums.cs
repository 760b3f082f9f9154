// Stand-in for the Bizgaze/Unibase platform: the kinds and statuses of orders.
namespace Bizgaze.Transact.Orders.Enums
{
    // The value is the order's ordertypeid.
    public enum OrderType
    {
        SalesOrder = 1
    }

    // The value is the order's orderstatusid.
    public enum OrderStatus
    {
        ApprovedByCustomer = 1
    }
}
