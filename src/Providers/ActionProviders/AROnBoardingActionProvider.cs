/*
 * Handles the AROnBoarding form action, which can award loyalty points and place a points-based
 * sales order for a distributor tenant. It reads organization, LOB and branch from the orders
 * document parameter and counts the LOB's orders with OrderTypeId 2. If that count is exactly one
 * and the caller's tenant has a parent tenant, it switches to an admin identity of that parent
 * tenant. Under that identity it credits AR base points to the organization assigned to the
 * distributor. It then builds a sales order from that organization's order details and the AR item
 * settings, and saves it through a reminder-manager task. Any path that does not save the order
 * returns the request object unchanged with a "success" response.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Threading.Tasks;
using Bizgaze.CRM.Contacts.Infos;
using Bizgaze.CRM.Contacts.Managers;
using Bizgaze.Paybacks.Managers;
using Bizgaze.Transact.Inventory.Managers;
using Bizgaze.Transact.Orders.Managers;
using Bizgaze.Transact.Orders.Requests;
using Bizgaze.Transact.PriceLists.Managers;
using Dramedex.Managers;
using Newtonsoft.Json;
using Unibase.Data.Enums;
using Unibase.Data.Sql;
using Unibase.Dependency;
using Unibase.Platform.Common.Managers;
using Unibase.Platform.Data;
using Unibase.Platform.Forms.Providers;
using Unibase.Platform.Forms.Requests;
using Unibase.Platform.Managers;
using Unibase.Platform.Reminders.Managers;
using static Dramedex.Transact.Actions;
namespace Dramedex.Providers.ActionProviders
{
    /// <summary>
    /// Form action provider whose identity members describe it to the forms framework and whose
    /// ExecuteAsync does all the work.
    /// </summary>
    public class AROnBoardingActionProvider : BaseFormActionProvider, IFormActionProvider
    {
        public string ControllerClass => "Dramedex.Providers.ActionProviders.AROnBoardingActionProvider";
        public string FormActionName => "AROnBoarding";
        public string Description => "AROnBoarding ActionProvider";
        /// <summary>
        /// The key is the statically imported AROnBoarding value from Dramedex.Transact.Actions.
        /// </summary>
        public Unibase.Platform.Keys.UniqueKey UniqueId => AROnBoarding;
        public int ActionType => 2;
        public async Task<ActionResponse<FormActionResponse>> ExecuteAsync(ActionRequest request, FormActionProviderObject providerObject)
        {
            var IdValue = providerObject.IdValue;
            ExpandoObject r = providerObject.RequestObject;
            var DocParametersList = providerObject.DocParametersList;
            long PkVal = providerObject.DefaultPKValue;
            // Managers are resolved from the container on every call rather than held as fields.
            var _orderManager = DependencyConfig.Resolve<IOrderManager>();
            var _schemeManager = DependencyConfig.Resolve<ISchemeManager>();
            var _commonManager = DependencyConfig.Resolve<ICommonManager>();
            var _userManager = DependencyConfig.Resolve<IUserManager>();
            var _organizationManager = DependencyConfig.Resolve<IOrganizationManager>();
            var _dramedexManager = DependencyConfig.Resolve<IDramedexManager>();
            var _priceListManager = DependencyConfig.Resolve<IPriceListManager>();
            var _itemManager = DependencyConfig.Resolve<IItemManager>();
            var srequest = SelectRequest.FromRequest(request);
            // The expando request is read as a dictionary, so the "RequestObj" and "DocParameters"
            // entries must be present or the indexer throws.
            IDictionary<string, dynamic> dictObj = r;
            ExpandoObject RequestObj = dictObj["RequestObj"];
            List<DocParameter> DocParameters = dictObj["DocParameters"];
            // Precondition: a "bizgazetransact_orders" parameter must exist and carry
            // organizationid, lobid and branchid; Find returns null otherwise and the next lines
            // would fail.
            var DocParam = DocParameters.Find(x => x.DocType == "bizgazetransact_orders");
            long OrgId = Convert.ToInt64(DocParam.Parameters["organizationid"]);
            long LobId = Convert.ToInt64(DocParam.Parameters["lobid"]);
            long BranchId = Convert.ToInt64(DocParam.Parameters["branchid"]);
            // Counts orders of type 2 in this LOB only, with no filter on organization or branch.
            var theQuery = new Select().From("BizgazeTransact_Orders").SelectCount().Where("OrderTypeId", 2).Where("LobId", LobId);
            int OrdersCount = await _dbContext.ExecuteScalarAsync<int>(GetConnection(srequest), theQuery.ToString(), InstructionType.Sql, theQuery.GetParameters(SqlDialect.Default()));
            // The tenant of the original caller is treated as the distributor for the rest of the
            // method.
            long DistributorTenantId = srequest.Identity.TenantId;
            long PrimaryTenantId = 0;
            long Primary_OrganizationId=0;
            SelectResponse<Bizgaze.Transact.Orders.Infos.Order> odr;
            // If no connected tenant is found, PrimaryTenantId stays 0 and onboarding is skipped.
            var cnTenant = await _commonManager.GetConnectedTenantAsync(srequest,DistributorTenantId);
            if (cnTenant.Result!=null)
            {
                PrimaryTenantId = cnTenant.Result.ParentTenantId;
            }
            // Runs only when the count is exactly 1; a count of 0 or 2 goes straight to the
            // generic success response.
            if (OrdersCount == 1 && PrimaryTenantId != 0)
            {
                var newIdentity = await _userManager.GenerateAdminAuthenticationAsync(PrimaryTenantId);
                if (newIdentity == null)
                {
                    return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "Generate Identity failed for Tenant - " + PrimaryTenantId);
                }
                // Replacing request and srequest makes every later call run as the parent tenant's
                // admin, including the points save and the order save.
                request = new ActionRequest() { Identity = newIdentity };
                srequest = SelectRequest.FromRequest(request);
                // The AR check and the base points are both read in the parent tenant's context.
                bool IsARDistributor = await _dramedexManager.IsCustomerIsARAsync(srequest,DistributorTenantId);
                var Points = await _dramedexManager.GetARBasePointsAsync(srequest);
                // If either check fails, nothing is written and the generic success response is
                // returned.
                if (IsARDistributor && Points!=0)
                { 
                // Finds the organization in the parent tenant that is assigned to the distributor
                // tenant; its id receives the points and becomes the order's organization.
                var orgDetails =await _organizationManager.GetOrganizationByAssignedTenantIdAsync(srequest, DistributorTenantId);
                    if (orgDetails.Result!=null)
                    {
                        Primary_OrganizationId = orgDetails.Result.OrganizationId;
                    }
                    else
                    {
                        return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "Organization not found for Tenant - " + DistributorTenantId);
                    }
                // Points are saved before the order, so a later failure leaves the points
                // credited.
                var PointsResponse = await _schemeManager.SaveLoyaltyPointsAsync(request, Primary_OrganizationId, Points);
                if(PointsResponse.Status==Unibase.Platform.Data.ResponseStatus.Error)
                {
                    return ActionResponse<FormActionResponse>.CreateErrorResponse("1",PointsResponse.Message);
                }
                odr = await _orderManager.GetDetailsAsync(srequest, Primary_OrganizationId, 0, Bizgaze.Transact.Orders.Enums.OrderType.SalesOrder, false, 0, false);
                    // Any non-empty message is treated as an error, even when a result is also
                    // returned.
                    if (!string.IsNullOrEmpty(odr.Message))
                    {
                        return ActionResponse<FormActionResponse>.CreateErrorResponse("1", odr.Message);
                    }

                // A null result skips order creation and falls through to the generic success
                // response.
                if (odr.Result != null)
                {
                        var OrdDetails = odr.Result;
                        // Addresses, branch, company, series and payment term come from the
                        // fetched details. The order is created pre-approved as a points order
                        // with zero total and blank numbers.
                        var OrderRequest = new Bizgaze.Transact.Orders.Requests.Order
                        {
                            OrderDate = DateTime.UtcNow,
                            ShippingAddressId = OrdDetails.ShippingAddressId,
                            BillingAddressId = OrdDetails.BillingAddressId,
                            ShipFromAddressId = OrdDetails.ShipFromAddressId,
                            BillFromAddressId = OrdDetails.BillFromAddressId,
                            BranchId = OrdDetails.BranchId,
                            InstalledAppId = OrdDetails.InstalledAppId,
                            CompanyId = OrdDetails.CompanyId,
                            OrgContactId = OrdDetails.OrgContactId,
                            OrganizationId = Primary_OrganizationId,
                            LobId = OrdDetails.LobId,
                            SalesPersonId = OrdDetails.SalesPersonId,
                            OrderNo = "",
                            SeriesId = OrdDetails.SeriesId,
                            PaymentTermId = OrdDetails.PaymentTermId,
                            OrderId = 0,
                            RefId = "",
                            Notes = "",
                            OrderMode = Bizgaze.Transact.Invoices.Enums.InvoiceMode.Order,
                            OrderStatus = Bizgaze.Transact.Orders.Enums.OrderStatus.ApprovedByCustomer,
                            OrderType = Bizgaze.Transact.Orders.Enums.OrderType.SalesOrder,
                            OrderTypeId = 1,
                            RefDate = DateTime.UtcNow,
                            RefNo = "",
                            TotalAmount = decimal.Zero,
                            DueDate = DateTime.UtcNow,
                            PaymentMethodId = 1,
                            IsPointsOrder = true
                        };
                        // Each AR item setting becomes one order line.
                        var ItemsList = await _dramedexManager.GetARItemSettingsAsync(srequest);
                        List<OrderItem> OrderItemsReq = new List<OrderItem>();
                        // With no settings no order is saved; Result is assumed non-null here.
                        if (ItemsList.Result.Count > 0)
                        {
                            // Builds a comma list, e.g. ItemIds 5 and 9 give "5,9," and the trim
                            // makes "5,9".
                            string ItemIds = "";
                            ItemsList.Result.ForEach(x =>
                            {
                                ItemIds += x.ItemId.ToString() + ",";
                            });
                            ItemIds = ItemIds.Trim(',');
                            // Fetches point prices for those items within the LOB and branch,
                            // passing the base points.
                            var ItemsPricelist = await _itemManager.GetIsPointsItemsAsync(srequest, LobId, Points, BranchId, false, 0, 0, ItemIds);
                            if (ItemsPricelist.Result != null)
                            {
                                ItemsPricelist.Result.ForEach(x =>
                            {
                                // Overwrites each setting's Points with the priced UnitPrice; Find
                                // returns the first setting with that ItemId, and items missing
                                // from the price list keep their configured Points.
                                ItemsList.Result.Find(y => x.ItemId == y.ItemId).Points = x.UnitPrice;
                            });
                            }
                            foreach (var item in ItemsList.Result)
                            {
                                // Quantity comes from AutoOrderQty and the unit price is the
                                // item's points value, with packs and pieces left at zero.
                                OrderItemsReq.Add(new OrderItem()
                                {
                                    OrderItemId = 0L,
                                    ItemId = item.ItemId,
                                    OrderItemStatusId = 1L,
                                    Packs = decimal.Zero,
                                    Pieces = decimal.Zero,
                                    Quantity = item.AutoOrderQty,
                                    UnitPrice = item.Points
                                });
                            }
                            OrderRequest.OrderItems = OrderItemsReq;
                            // The save is passed as a delegate and run as a task named "AR
                            // OnBoarding" under the parent identity and the details' installed app
                            // id.
                            await DependencyConfig.Resolve<IReminderManager>().RunUnibaseTaskAsync<Task<ActionResponse<Bizgaze.Transact.Orders.Infos.Order>>>(request, "AR OnBoarding", () =>
                            {
                                return _orderManager.SaveOrderAsync(request, OrderRequest);
                            }, true, OrdDetails.InstalledAppId);
                            FormActionResponse FormActionResponse = new FormActionResponse();
                            // The original request dictionary is returned as the response object.
                            FormActionResponse.Obj = dictObj as ExpandoObject;
                            FormActionResponse.PkValue = PkVal;
                            return ActionResponse<FormActionResponse>.CreateSuccessResponse("Sales Order Saved Successfully", FormActionResponse);
                        }
                    }
                }
            }

            // Shared success response for every path that does not build an order.
            FormActionResponse formActionResponse = new FormActionResponse();
            formActionResponse.Obj = dictObj as ExpandoObject;
            formActionResponse.PkValue = PkVal;
            return ActionResponse<FormActionResponse>.CreateSuccessResponse("success", formActionResponse);
        }

        /// <summary>
        /// A new empty list is returned on each access.
        /// </summary>
        public List<Unibase.Platform.Keys.UniqueKey> AppliedApps => new List<Unibase.Platform.Keys.UniqueKey>();
    }
}
