// Stand-in for the Bizgaze/Unibase platform: the order manager, over bizgazetransact_orders and bizgazetransact_orderitems.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bizgaze.Transact.Orders.Enums;
using Bizgaze.Transact.Orders.Infos;
using Unibase.Data;
using Unibase.Data.Sorting;
using Unibase.Data.Sql;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;

namespace Bizgaze.Transact.Orders.Managers
{
    public partial interface IOrderManager : IManager
    {
        Task<SelectResponse<Order>> GetOrderByRefNoAsync(SelectRequest request, string refNo);
        Task<SelectResponse<OrderItem>> GetOrderItembyOrderandItemAsync(SelectRequest request, long orderId, long itemId);
        Task<SelectResponse<List<OrderItem>>> _GetOrderItemsAsync(SelectRequest request, long orderId);
        Task<ActionResponse> DeleteOrderItemsAsync(ActionRequest request, long orderId, string orderItemIds);
        Task<SelectResponse<Order>> GetDetailsAsync(SelectRequest request, long organizationId, long lobId, OrderType orderType, bool isLead, long branchId, bool isPointsOrder);
        Task<ActionResponse<Order>> SaveOrderAsync(ActionRequest request, Requests.Order order);
    }

    public partial class OrderManager : BaseManager, IOrderManager
    {
        // The order whose reference number is refNo; the latest one where several share it.
        public Task<SelectResponse<Order>> GetOrderByRefNoAsync(SelectRequest request, string refNo)
        {
            var select = new Select("bizgazetransact_orders").AllColumns().Where("refno", refNo)
                .OrderBy(new SortList { new Sort("orderid", Unibase.Data.Enums.SortOrder.Desc) });
            return Task.FromResult(SelectResponse<Order>.CreateSuccessResponse(null, Read<Order>(GetConnection(request), select).FirstOrDefault()));
        }

        public Task<SelectResponse<OrderItem>> GetOrderItembyOrderandItemAsync(SelectRequest request, long orderId, long itemId)
        {
            var select = ItemsQuery().Where("oi.orderid", orderId).Where("oi.itemid", itemId);
            return Task.FromResult(SelectResponse<OrderItem>.CreateSuccessResponse(null, Read<OrderItem>(GetConnection(request), select).FirstOrDefault()));
        }

        public Task<SelectResponse<List<OrderItem>>> _GetOrderItemsAsync(SelectRequest request, long orderId)
        {
            var select = ItemsQuery().Where("oi.orderid", orderId);
            return Task.FromResult(SelectResponse<List<OrderItem>>.CreateSuccessResponse(null, Read<OrderItem>(GetConnection(request), select)));
        }

        // Deletes the listed items (comma separated ids) of the order; an error where none of them belongs to it.
        public Task<ActionResponse> DeleteOrderItemsAsync(ActionRequest request, long orderId, string orderItemIds)
        {
            var ids = (orderItemIds ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(x => long.TryParse(x, out var id) ? id : 0).Where(x => x != 0).Distinct().ToList();
            if (ids.Count == 0)
                return Task.FromResult(ActionResponse.CreateErrorResponse("1", "No order items to delete"));
            var parameters = new List<Parameter> { new Parameter("@orderid", orderId) };
            parameters.AddRange(ids.Select((id, i) => new Parameter("@orderitemid" + i, id)));
            var deleted = UnibaseData.Execute(GetConnection(request), "DELETE FROM bizgazetransact_orderitems WHERE orderid = @orderid AND orderitemid IN (" +
                string.Join(", ", ids.Select((id, i) => "@orderitemid" + i)) + ")", parameters);
            if (deleted == 0)
                return Task.FromResult(ActionResponse.CreateErrorResponse("1", "Order items " + string.Join(",", ids) + " not found in order " + orderId));
            UpdateTotal(GetConnection(request), orderId);
            return Task.FromResult(ActionResponse.CreateSuccessResponse(deleted + " order items deleted", deleted));
        }

        // The details a new order of the organization starts from: its latest order of that type (and LOB, branch where given).
        // Not found: Result null and no message.
        public Task<SelectResponse<Order>> GetDetailsAsync(SelectRequest request, long organizationId, long lobId, OrderType orderType, bool isLead, long branchId, bool isPointsOrder)
        {
            var select = new Select("bizgazetransact_orders").AllColumns()
                .Where("organizationid", organizationId)
                .Where("ordertypeid", (long)orderType)
                .Where("ispointsorder", isPointsOrder ? 1 : 0);
            if (lobId != 0)
                select.Where("lobid", lobId);
            if (branchId != 0)
                select.Where("branchid", branchId);
            select.OrderBy(new SortList { new Sort("orderid", Unibase.Data.Enums.SortOrder.Desc) });
            return Task.FromResult(SelectResponse<Order>.CreateSuccessResponse(null, Read<Order>(GetConnection(request), select).FirstOrDefault()));
        }

        // Inserts the order (or updates it where OrderId names an existing one) and its items; the total is the sum of the row totals.
        public async Task<ActionResponse<Order>> SaveOrderAsync(ActionRequest request, Requests.Order order)
        {
            var items = order.OrderItems ?? new List<Requests.OrderItem>();
            var now = DateTime.UtcNow;
            var values = new Dictionary<string, object>
            {
                { "orderid", order.OrderId },
                { "orderno", order.OrderNo },
                { "orderdate", order.OrderDate },
                { "duedate", order.DueDate },
                { "refid", order.RefId },
                { "refno", order.RefNo },
                { "refdate", order.RefDate },
                { "notes", order.Notes },
                { "organizationid", order.OrganizationId },
                { "orgcontactid", order.OrgContactId },
                { "lobid", order.LobId },
                { "branchid", order.BranchId },
                { "companyid", order.CompanyId },
                { "installedappid", order.InstalledAppId },
                { "salespersonid", order.SalesPersonId },
                { "seriesid", order.SeriesId },
                { "paymenttermid", order.PaymentTermId },
                { "paymentmethodid", order.PaymentMethodId },
                { "shippingaddressid", order.ShippingAddressId },
                { "billingaddressid", order.BillingAddressId },
                { "shipfromaddressid", order.ShipFromAddressId },
                { "billfromaddressid", order.BillFromAddressId },
                { "ordermode", (long)order.OrderMode },
                { "orderstatusid", (long)order.OrderStatus },
                { "ordertypeid", order.OrderTypeId != 0 ? order.OrderTypeId : (long)order.OrderType },
                { "ispointsorder", order.IsPointsOrder },
                { "totalamount", order.TotalAmount },
                { "lastupdatedby", request.Identity.UserId },
                { "lastupdateddate", now }
            };
            if (order.OrderId == 0)
            {
                values["createdby"] = request.Identity.UserId;
                values["createddate"] = now;
            }
            var saved = await _repository.SaveAsync(request, new EntityOptions
            {
                Id = order.OrderId,
                IsIdentity = true,
                IsNewEntity = order.OrderId == 0,
                TableName = "bizgazetransact_orders",
                PkColumn = "orderid"
            }, values);
            if (saved.Status != ResponseStatus.Success)
                return ActionResponse<Order>.CreateErrorResponse("1", saved.Message);
            var orderId = saved.Result;
            foreach (var item in items)
            {
                await _repository.SaveAsync(request, new EntityOptions
                {
                    Id = item.OrderItemId,
                    IsIdentity = true,
                    IsNewEntity = item.OrderItemId == 0,
                    TableName = "bizgazetransact_orderitems",
                    PkColumn = "orderitemid"
                }, new Dictionary<string, object>
                {
                    { "orderitemid", item.OrderItemId },
                    { "orderid", orderId },
                    { "itemid", item.ItemId },
                    { "orderitemstatusid", item.OrderItemStatusId },
                    { "packs", item.Packs },
                    { "pieces", item.Pieces },
                    { "quantity", item.Quantity },
                    { "unitprice", item.UnitPrice },
                    { "rowtotal", item.Quantity * item.UnitPrice }
                });
            }
            UpdateTotal(GetConnection(request), orderId);
            var info = Read<Order>(GetConnection(request), new Select("bizgazetransact_orders").AllColumns().Where("orderid", orderId)).FirstOrDefault();
            return ActionResponse<Order>.CreateSuccessResponse("Order Saved Successfully", info);
        }

        private static Select ItemsQuery() =>
            new Select("bizgazetransact_orderitems oi")
                .Columns("oi.*", "i.sku")
                .LeftOuterJoin("bizgazetransact_items i", Unibase.Data.Expressions.Exp.EqColumns("i.itemid", "oi.itemid"))
                .OrderBy(new SortList { new Sort("oi.orderitemid") });

        private static void UpdateTotal(ConnectionInfo connection, long orderId) =>
            UnibaseData.Execute(connection, "UPDATE bizgazetransact_orders SET totalamount = " +
                "(SELECT coalesce(sum(rowtotal), 0) FROM bizgazetransact_orderitems WHERE orderid = @orderid) WHERE orderid = @orderid",
                new List<Parameter> { new Parameter("@orderid", orderId) });

        private static List<T> Read<T>(ConnectionInfo connection, Select select) where T : new() =>
            UnibaseData.MapRows<T>(UnibaseData.Query(connection, select.ToString(), select.GetParameters(SqlDialect.Default())));
    }
}
