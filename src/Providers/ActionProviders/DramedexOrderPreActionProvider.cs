/*
 * Checks and completes an incoming order payload before the form saves it, but only when the
 * request object carries an "ismobilintegration" key; any other request is returned unchanged.
 * ExecuteAsync reads the header fields, each order line, the addresses, portal codes and dates
 * from the dynamic payload, resolves them through managers taken from the dependency container,
 * and writes the derived ids back into the same dictionary. Problems are collected in a list
 * rather than thrown, so one response can report every missing or invalid field; only series
 * configuration problems return at once. Lines dropped from an existing order are deleted only
 * after all checks pass, and the changed dictionary becomes the response object.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using Bizgaze.CRM.Companies.Infos;
using Bizgaze.CRM.Companies.Managers;
using Bizgaze.CRM.Contacts.Infos;
using Bizgaze.CRM.Contacts.Managers;
using Bizgaze.Transact.Accounting.Infos;
using Bizgaze.Transact.Accounting.Managers;
using Bizgaze.Transact.Automation.Infos;
using Bizgaze.Transact.Automation.Managers;
using Bizgaze.Transact.Inventory.Infos;
using Bizgaze.Transact.Inventory.Managers;
using Bizgaze.Transact.Orders.Enums;
using Bizgaze.Transact.Orders.Infos;
using Bizgaze.Transact.Orders.Managers;
using Dramedex.Transact;
using Unibase.Dependency;
using Unibase.Platform.Apps.Infos;
using Unibase.Platform.Apps.Managers;
using Unibase.Platform.Data;
using Unibase.Platform.Forms.Providers;
using Unibase.Platform.Integrations.Infos;
using Unibase.Platform.Integrations.Managers;
using Unibase.Platform.Keys;
using Unibase.Platform.Series.Managers;

namespace Dramedex.Providers.ActionProviders
{
    /// <summary>
    /// Pre-save form action for the order form: the properties below identify it to the form
    /// framework, and ExecuteAsync does the work on each call.
    /// </summary>
    public class DramedexOrderPreActionProvider : BaseFormActionProvider, IFormActionProvider
    {
        public string ControllerClass
        {
            // Returns the fully qualified name of this class as a literal, so moving or renaming
            // the class also requires changing this string.
            get { return "Dramedex.Providers.ActionProviders.DramedexOrderPreActionProvider"; }
        }

        public string FormActionName
        {
            get { return "DramedexOrder"; }
        }

        public string Description
        {
            get { return "Dramedex Order Pre ActionProvider"; }
        }

        public UniqueKey UniqueId
        {
            get { return Actions.DramedexOrder; }
        }

        public int ActionType
        {
            get { return 1; }
        }

        public List<UniqueKey> AppliedApps
        {
            // Builds a new empty list on every read, so no applied apps are reported and changes
            // made to the returned list are not kept.
            get { return new List<UniqueKey>(); }
        }

        /// <summary>
        /// Returns success with the payload as Obj and defaultPkValue as PkValue, unless the
        /// integration path collects errors. Values are read through IDictionary&lt;string,
        /// dynamic&gt;, so each Convert.ChangeType result is bound at run time; a value that cannot
        /// be parsed, such as "abc" for ordertypeid, throws FormatException instead of being added
        /// to the error list.
        /// </summary>
        public async Task<ActionResponse<FormActionResponse>> ExecuteAsync(ActionRequest request, FormActionProviderObject providerObject)
        {
            var id = providerObject.IdValue;
            ExpandoObject requestObject = providerObject.RequestObject;
            var docParamsList = providerObject.DocParametersList;
            var defaultPkValue = providerObject.DefaultPKValue;
            // Viewing the ExpandoObject as a dictionary lets keys be tested, read, added and
            // removed. Every write through dictObj changes the same object that is returned in the
            // response.
            IDictionary<string, dynamic> dictObj = requestObject;

            if (dictObj != null)
            {
                // Only the presence of the key is checked, not its value, so a payload with
                // "ismobilintegration" set to false still goes through validation.
                if (dictObj.ContainsKey("ismobilintegration"))
                {
                    SelectRequest srequest = SelectRequest.FromRequest(request);

                    // The managers are resolved from the container on every call and are not kept
                    // in fields.
                    var _organizationManager = DependencyConfig.Resolve<IOrganizationManager>();
                    var _contactManager = DependencyConfig.Resolve<IContactManager>();
                    var _paymentTermManager = DependencyConfig.Resolve<IPaymentTermManager>();
                    var _companyManager = DependencyConfig.Resolve<ICompanyManager>();
                    var _orderManager = DependencyConfig.Resolve<IOrderManager>();
                    var _itemManager = DependencyConfig.Resolve<IItemManager>();
                    var _sourceManager = DependencyConfig.Resolve<ISourceManager>();
                    var _appManager = DependencyConfig.Resolve<IAppManager>();
                    var _ruleManager = DependencyConfig.Resolve<IRuleManager>();
                    var _seriesManager = DependencyConfig.Resolve<ISeriesManager>();

                    // TextValue and IdValue are a scratch pair reused by the lookup sections
                    // below. The text is the code or name the caller sent, and the id is the
                    // resolved key. The sections reset the pair to "" and 0 between uses, so a
                    // section whose key is missing normally starts from these empty defaults.
                    var TextValue = "";
                    var IdValue = 0L;
                    decimal Packs = 0;
                    decimal Pieces = 0;
                    decimal DiscountValue = 0;
                    decimal DiscountPercent = 0;
                    decimal RowTotal = 0;
                    decimal RowDiscount = 0;
                    var Description = "";
                    var SourceName = "";
                    var SourceId = 0L;
                    var ExchangeDC = false;
                    var IsFoc = false;
                    var OrderTypeId = 0;
                    var OrderId = 0L;
                    var RemoveOrderItemIds = "";
                    var RefNo = "";
                    var LobId = 0L;
                    var BillingAddressId = 0L;
                    var BillFromAddressId = 0L;
                    var BranchName = "";
                    decimal Quantity = 0;

                    // Every validation problem is added here instead of returning. The list is
                    // checked only near the end, after all lookups, so one response lists every
                    // problem.
                    List<string> errors = new List<string>();

                    #region "Order"
                    // A refno that matches an existing order makes this an update. The order id,
                    // its current stage and the isfocorder flag are written into the payload, and
                    // OrderId later drives the matching of stored lines and the deletion of
                    // dropped ones.
                    if (dictObj.ContainsKey("refno"))
                    {
                        RefNo = dictObj["refno"].ToString();
                        var orderInfo = await _orderManager.GetOrderByRefNoAsync(srequest, RefNo);
                        if (orderInfo.Result != null)
                        {
                            OrderId = orderInfo.Result.OrderId;
                            dictObj["orderid"] = orderInfo.Result.OrderId;
                            dictObj["stageid"] = orderInfo.Result.StageId;
                            dictObj["isfocorder"] = true;
                        }
                        else
                        {
                            // When the refno matches no order, any seriesid the caller sent is
                            // removed, so the series section further down picks one from the
                            // configured rules.
                            dictObj.Remove("seriesid");
                        }
                    }

                    // A missing ordertypeid leaves OrderTypeId at 0, which matches neither the
                    // sales order branches nor the type 2 branches below.
                    if (dictObj.ContainsKey("ordertypeid"))
                    {
                        OrderTypeId = Convert.ChangeType(dictObj["ordertypeid"].ToString(), typeof(int));
                    }

                    // The source arrives as a name plus an already resolved id. The checks below
                    // report a missing name key, an empty name, or a name whose id is 0, in that
                    // order of precedence.
                    if (dictObj.ContainsKey("refsourceid_sourcename"))
                    {
                        SourceName = (string)Convert.ChangeType(dictObj["refsourceid_sourcename"].ToString(), typeof(string));
                    }
                    else
                    {
                        errors.Add("SourceName doesn't exist in Payload");
                    }

                    if (dictObj.ContainsKey("refsourceid"))
                    {
                        // A missing "refsourceid" leaves SourceId at 0, which is reported as an
                        // invalid source name and also turns off the portal code and bill-from
                        // sections.
                        SourceId = Convert.ChangeType(dictObj["refsourceid"].ToString(), typeof(long));
                    }
                    if (string.IsNullOrEmpty(SourceName))
                    {
                        errors.Add("SourceName is required");
                    }
                    else if (SourceId == 0)
                    {
                        errors.Add("Invalid SourceName '" + SourceName);
                    }

                    #region "Order-LOB"
                    // Same text-and-id pattern as the source: "lobid_lobname" must be present and
                    // non-empty, and "lobid" must be non-zero.
                    if (dictObj.ContainsKey("lobid_lobname"))
                    {
                        TextValue = (string)Convert.ChangeType(dictObj["lobid_lobname"].ToString(), typeof(string));
                    }
                    else
                    {
                        errors.Add("LobName doesn't exist in Payload");
                    }

                    if (dictObj.ContainsKey("lobid"))
                    {
                        IdValue = Convert.ChangeType(dictObj["lobid"].ToString(), typeof(long));
                    }
                    else
                    {
                        IdValue = 0;
                    }
                    if (string.IsNullOrEmpty(TextValue))
                    {
                        errors.Add("LobName is required");
                    }
                    else if (IdValue == 0)
                    {
                        errors.Add("Invalid LobName '" + TextValue);
                    }
                    // The value is copied into LobId before the scratch pair is reset. LobId is
                    // used later for the sales person and series lookups.
                    LobId = IdValue;
                    IdValue = 0;
                    TextValue = "";
                    #endregion

                    #region "Order-Billing Address"
                    // The billing address code is in "billingaddressid_value" and its resolved key
                    // in "billingaddressid", checked with the same pattern.
                    if (dictObj.ContainsKey("billingaddressid_value"))
                    {
                        TextValue = (string)Convert.ChangeType(dictObj["billingaddressid_value"].ToString(), typeof(string));
                    }
                    else
                    {
                        errors.Add("BillingAddressCode doesn't exist in Payload");
                    }

                    if (dictObj.ContainsKey("billingaddressid"))
                    {
                        IdValue = Convert.ChangeType(dictObj["billingaddressid"].ToString(), typeof(long));
                    }
                    else
                    {
                        IdValue = 0;
                    }
                    if (string.IsNullOrEmpty(TextValue))
                    {
                        errors.Add("BillingAddressCode is required");
                    }
                    else if (IdValue == 0)
                    {
                        errors.Add("Invalid BillingAddressCode '" + TextValue);
                        // When the code did not resolve, an optional "BillingAddress" JSON string
                        // is parsed only to add the address name and city to the error text; it
                        // changes no id. The parsed object must contain AddressNameString and
                        // CityName, because the indexer throws KeyNotFoundException for a missing
                        // key.
                        if (dictObj.ContainsKey("BillingAddress"))
                        {
                            var addressName = "";
                            var cityName = "";
                            var addressText = "";
                            var billingAddress = dictObj["BillingAddress"].ToString();
                            if (!string.IsNullOrEmpty(billingAddress))
                            {
                                var baObj = System.Text.Json.JsonSerializer.Deserialize(billingAddress, typeof(System.Dynamic.ExpandoObject)) as IDictionary<string, object>;
                                addressName = baObj["AddressNameString"].ToString();
                                cityName = baObj["CityName"].ToString();
                                addressText = baObj["AddressNameString"].ToString();
                            }
                            errors.Add("Billing Address (SAP Sold-to) code " + TextValue + " does not exist in DMS for Order No. " + RefNo + " with " + addressName + ", " + cityName + ", " + addressText);
                        }
                    }
                    // BillingAddressId feeds the AddressId and BranchId choice made after the
                    // order lines.
                    BillingAddressId = IdValue;
                    IdValue = 0;
                    TextValue = "";
                    #endregion

                    #region "Order-Shipping Address"
                    // The shipping address uses the same text-and-id checks and the same optional
                    // JSON details in its error message.
                    if (dictObj.ContainsKey("shippingaddressid_value"))
                    {
                        TextValue = (string)Convert.ChangeType(dictObj["shippingaddressid_value"].ToString(), typeof(string));
                    }
                    else
                    {
                        errors.Add("ShippingAddressCode doesn't exist in Payload");
                    }

                    if (dictObj.ContainsKey("shippingaddressid"))
                    {
                        IdValue = Convert.ChangeType(dictObj["shippingaddressid"].ToString(), typeof(long));
                    }
                    else
                    {
                        IdValue = 0;
                    }

                    if (string.IsNullOrEmpty(TextValue))
                    {
                        errors.Add("ShippingAddressCode is required");
                    }
                    else if (IdValue == 0)
                    {
                        errors.Add("Invalid ShippingAddressCode '" + TextValue);
                        if (dictObj.ContainsKey("ShippingAddress"))
                        {
                            var addressName = "";
                            var cityName = "";
                            var addressText = "";
                            var shippingAddress = dictObj["ShippingAddress"].ToString();
                            if (!string.IsNullOrEmpty(shippingAddress))
                            {
                                var saObj = System.Text.Json.JsonSerializer.Deserialize(shippingAddress, typeof(System.Dynamic.ExpandoObject)) as IDictionary<string, object>;
                                addressName = saObj["AddressNameString"].ToString();
                                cityName = saObj["CityName"].ToString();
                                addressText = saObj["AddressNameString"].ToString();
                            }
                            errors.Add("Shipping Address code " + TextValue + " does not exist in DMS for Order No. " + RefNo + " with " + addressName + ", " + cityName + ", " + addressText);
                        }
                    }
                    #endregion

                    #region "Order- Dates"
                    // The shipping section does not reset the scratch pair itself, so it is
                    // cleared here before the order lines reuse it.
                    IdValue = 0;
                    TextValue = "";
                    // All three dates start at today's UTC date, so a missing orderdate,
                    // futureorderdate or advanceorderdate key means today.
                    var OrderDate = DateTime.UtcNow.Date;
                    var FutureOrderDate = DateTime.UtcNow.Date;
                    var AdvanceOrderDate = DateTime.UtcNow.Date;
                    if (dictObj.ContainsKey("orderdate"))
                    {
                        OrderDate = Convert.ChangeType(dictObj["orderdate"].ToString(), typeof(DateTime));
                    }

                    // A minimum date or any date in the year 1901 is treated as no date and
                    // replaced by today.
                    if (OrderDate == DateTime.MinValue || OrderDate.Year == 1901)
                    {
                        OrderDate = DateTime.UtcNow.Date;
                    }

                    if (dictObj.ContainsKey("advanceorderdate"))
                    {
                        AdvanceOrderDate = Convert.ChangeType(dictObj["advanceorderdate"].ToString(), typeof(DateTime));
                    }

                    if (dictObj.ContainsKey("futureorderdate"))
                    {
                        FutureOrderDate = Convert.ChangeType(dictObj["futureorderdate"].ToString(), typeof(DateTime));
                    }

                    // The flags are only ever set to true here, never cleared. If orderdate is
                    // yesterday and futureorderdate is absent, FutureOrderDate stays at today,
                    // which is later, so futureorder is set to true.
                    if (FutureOrderDate > OrderDate)
                    {
                        dictObj["futureorder"] = true;
                    }

                    if (AdvanceOrderDate > OrderDate)
                    {
                        dictObj["advanceorder"] = true;
                    }
                    #endregion

                    #endregion

                    #region "OrderItems"
                    // OrderItems arrives as a JSON array string. Each element is checked and
                    // turned into an OrderItem, and the kept lines are written back to the payload
                    // as a JSON string.
                    if (dictObj.ContainsKey("OrderItems"))
                    {
                        var OrderItems_ = dictObj["OrderItems"].ToString();
                        List<ExpandoObject> OrderItems = System.Text.Json.JsonSerializer.Deserialize(OrderItems_, typeof(List<ExpandoObject>)) as List<ExpandoObject>;
                        var OrderItems_Req = new List<OrderItem>();
                        // Pieces, the discounts and the description are reset for each line.
                        // Packs, RowTotal, ExchangeDC and IsFoc keep the previous line's value
                        // when a line lacks the key or sends an empty value, but each of those
                        // cases also records an error, so the payload is rejected.
                        foreach (var item_ in OrderItems)
                        {
                            var OrderItem_Req = new OrderItem();
                            Pieces = 0;
                            DiscountValue = 0;
                            DiscountPercent = 0;
                            Description = "";
                            IDictionary<string, object> ordItmsObj = new ExpandoObject();
                            // Keys are copied in lower case so the checks below match any casing
                            // the caller used. Two keys that differ only by case make Add throw
                            // ArgumentException.
                            foreach (var ob_ in item_ as IDictionary<string, object>)
                            {
                                var key_ = ob_.Key;
                                var value_ = ob_.Value;
                                ordItmsObj.Add(key_.ToLower(), value_);
                            }

                            #region "Order-Items-SKU"
                            if (ordItmsObj.ContainsKey("itemid_sku"))
                            {
                                TextValue = ordItmsObj["itemid_sku"].ToString();
                            }
                            else
                            {
                                errors.Add("ItemSKU doesn't exist in Payload");
                            }
                            // Leading zeros are removed before the lookup, so "000123" is searched
                            // as "123". An SKU made only of zeros becomes empty and is reported as
                            // required.
                            TextValue = TextValue.TrimStart('0');
                            // The lookup runs even for an empty SKU. Its result supplies the item
                            // id, the quantity calculation and the match against stored order
                            // lines.
                            var ItemInfo = await _itemManager.GetItemBySKUAsync(srequest, TextValue);
                            if (string.IsNullOrEmpty(TextValue))
                            {
                                errors.Add("ItemSKU is required");
                            }
                            else
                            {
                                if (ItemInfo.Result == null)
                                {
                                    IdValue = 0;
                                    var itm = "Item with SKU " + TextValue + " do not Exist for Ref No. " + RefNo + ". Please correct the Item SKU."
                                        + "<br> 1) advise Bizgaze on new Item Creation and<br>  2) Request Bizgaze to re submit the order from Api Sync log widget.";
                                    errors.Add(itm);
                                }
                                else
                                {
                                    IdValue = ItemInfo.Result.ItemId;
                                }
                            }

                            OrderItem_Req.SKU = TextValue;
                            // ItemId stays 0 for an unknown SKU. The error recorded above keeps
                            // such a line from reaching the save.
                            OrderItem_Req.ItemId = IdValue;
                            IdValue = 0;
                            TextValue = "";
                            #endregion

                            #region "Order-Items-OrderItemStatusId"
                            // The status is copied as sent. Status 6 later decides that the line
                            // is not sent on and can mark a stored line for deletion.
                            if (ordItmsObj.ContainsKey("orderitemstatusid"))
                            {
                                OrderItem_Req.OrderItemStatusId = Convert.ToInt32(ordItmsObj["orderitemstatusid"].ToString());
                            }
                            #endregion

                            #region "Order-Items-Packs"
                            // Packs must be present and non-empty. Pieces may be empty, in which
                            // case it stays 0 for this line.
                            if (ordItmsObj.ContainsKey("packs"))
                            {
                                var _packs = ordItmsObj["packs"].ToString();
                                if (string.IsNullOrEmpty(_packs))
                                {
                                    errors.Add("Packs is required");
                                }
                                else
                                {
                                    Packs = Convert.ToDecimal(_packs);
                                }
                            }
                            else
                            {
                                errors.Add("Packs doesn't exist in Payload");
                            }

                            if (ordItmsObj.ContainsKey("pieces"))
                            {
                                var _pieces = ordItmsObj["pieces"].ToString();
                                if (!string.IsNullOrEmpty(_pieces))
                                {
                                    Pieces = Convert.ToDecimal(_pieces);
                                }
                            }
                            else
                            {
                                errors.Add("Pieces doesn't exist in Payload");
                            }

                            OrderItem_Req.Packs = Packs;
                            OrderItem_Req.Pieces = Pieces;

                            // At least one of packs or pieces must be non-zero.
                            if (Packs == 0 && Pieces == 0)
                            {
                                errors.Add("Packs & Pieces shouldn't be zero");
                            }

                            // Quantity counts PackCount × PackSize units per pack plus PackSize
                            // units per piece. With PackCount 2, PackSize 10, Packs 3 and Pieces 4
                            // it is 2×10×3 + 4×10 = 100. Convert.ToInt32 rounds Packs to the
                            // nearest whole number, with halves going to the even neighbour, so
                            // 2.5 packs count as 2. The unrounded value stays in Quantity for the
                            // divisions below.
                            if (ItemInfo.Result != null)
                            {
                                if (Packs > 0 || Pieces > 0)
                                {
                                    var qnty = Convert.ToDecimal(ItemInfo.Result.PackCount) * Convert.ToDecimal(ItemInfo.Result.PackSize) * Convert.ToInt32(Packs) + Pieces * ItemInfo.Result.PackSize;
                                    Quantity = qnty;
                                    OrderItem_Req.Quantity = Math.Round(qnty, 2);
                                }
                            }
                            #endregion

                            #region "Order-Items-DiscountValue"
                            // The discount value and discount percent keys must exist. An empty
                            // value leaves them at 0.
                            if (ordItmsObj.ContainsKey("discountvalue"))
                            {
                                var _dvalue = ordItmsObj["discountvalue"].ToString();
                                if (!string.IsNullOrEmpty(_dvalue))
                                {
                                    DiscountValue = Convert.ToDecimal(_dvalue);
                                }
                            }
                            else
                            {
                                errors.Add("DiscountValue doesn't exist in Payload");
                            }

                            OrderItem_Req.DiscountValue = DiscountValue;
                            #endregion

                            #region "Order-Items-DiscountPercent"
                            if (ordItmsObj.ContainsKey("discountpercent"))
                            {
                                var _dpercent = ordItmsObj["discountpercent"].ToString();
                                if (!string.IsNullOrEmpty(_dpercent))
                                {
                                    DiscountPercent = Convert.ToDecimal(_dpercent);
                                }
                            }
                            else
                            {
                                errors.Add("DiscountPercent doesn't exist in Payload");
                            }

                            OrderItem_Req.DiscountPercent = DiscountPercent;
                            #endregion

                            #region "Order-Items-RowTotal"
                            // RowTotal must be present and non-empty, because it is the basis for
                            // the unit price when none is sent.
                            if (ordItmsObj.ContainsKey("rowtotal"))
                            {
                                var _rtotal = ordItmsObj["rowtotal"].ToString();
                                if (string.IsNullOrEmpty(_rtotal))
                                {
                                    errors.Add("RowTotal is required");
                                }
                                else
                                {
                                    RowTotal = Convert.ToDecimal(_rtotal);
                                }
                            }
                            else
                            {
                                errors.Add("RowTotal doesn't exist in Payload");
                            }

                            OrderItem_Req.RowTotal = RowTotal;
                            #endregion

                            #region "Order-Items-UnitPrice"
                            if (ordItmsObj.ContainsKey("unitprice"))
                            {
                                // A unit price that is present but not numeric throws from
                                // ChangeType rather than adding an error.
                                var uprice = Convert.ChangeType(ordItmsObj["unitprice"].ToString(), typeof(decimal));
                                OrderItem_Req.UnitPrice = Convert.ToDecimal(uprice);
                            }

                            // A missing or zero unit price is derived from the row total: RowTotal
                            // 250 over Quantity 100 gives 2.50, rounded to two places. When
                            // Quantity is 0 the division is skipped and the price stays 0.
                            if (OrderItem_Req.UnitPrice == 0 && Quantity != 0)
                            {
                                OrderItem_Req.UnitPrice = RowTotal / Quantity;
                                OrderItem_Req.UnitPrice = Math.Round(OrderItem_Req.UnitPrice, 2);
                            }
                            #endregion

                            #region "Order-Items-RowDiscount"
                            // A non-zero row discount replaces the DiscountValue set above with
                            // RowDiscount / Quantity, rounded to two places; 15 over Quantity 100
                            // gives 0.15. An empty value sets RowDiscount to 0 and keeps the
                            // DiscountValue that was sent.
                            if (ordItmsObj.ContainsKey("rowdiscount"))
                            {
                                var _rdiscount = ordItmsObj["rowdiscount"].ToString();
                                if (string.IsNullOrEmpty(_rdiscount))
                                {
                                    RowDiscount = 0;
                                }
                                else
                                {
                                    RowDiscount = Convert.ToDecimal(_rdiscount);
                                    if (RowDiscount != 0 && Quantity != 0)
                                    {
                                        OrderItem_Req.DiscountValue = RowDiscount / Quantity;
                                        OrderItem_Req.DiscountValue = Math.Round(OrderItem_Req.DiscountValue, 2);
                                    }
                                }
                            }
                            else
                            {
                                errors.Add("RowDiscount doesn't exist in Payload");
                            }
                            OrderItem_Req.RowDiscount = RowDiscount;
                            #endregion

                            #region "Order-Items-Description"
                            if (ordItmsObj.ContainsKey("description"))
                            {
                                // The null check leaves Description empty when the stored value is
                                // null, because calling ToString on null would throw.
                                if (ordItmsObj["description"] is not null)
                                {
                                    Description = ordItmsObj["description"].ToString();
                                }
                            }
                            else
                            {
                                errors.Add("Description doesn't exist in Payload");
                            }

                            OrderItem_Req.Description = Description;
                            #endregion

                            #region "Order-Items-ExchangeDC"
                            // ExchangeDC and IsFoc accept "true" or "false" in any letter case.
                            // Other text throws FormatException from the conversion.
                            if (ordItmsObj.ContainsKey("exchangedc"))
                            {
                                ExchangeDC = Convert.ToBoolean(Convert.ChangeType(ordItmsObj["exchangedc"].ToString(), typeof(bool)));
                            }
                            else
                            {
                                errors.Add("ExchangeDC doesn't exist in Payload");
                            }

                            OrderItem_Req.ExchangeDC = ExchangeDC;
                            #endregion

                            #region "Order-Items-IsFoc"
                            if (ordItmsObj.ContainsKey("isfoc"))
                            {
                                IsFoc = Convert.ToBoolean(Convert.ChangeType(ordItmsObj["isfoc"].ToString(), typeof(bool)));
                            }
                            else
                            {
                                errors.Add("IsFoc doesn't exist in Payload");
                            }

                            OrderItem_Req.IsFoc = IsFoc;
                            #endregion

                            #region "Order-Items-PortalCode"
                            // For sales orders from a known source, each line carries a portal
                            // code that is mapped through the source's sync settings to a
                            // reference id. The id becomes BillFromAddressId and the code becomes
                            // BranchName. Each line overwrites both, so the last line processed
                            // decides the branch for the whole order.
                            if (OrderTypeId == (int)OrderType.SalesOrder && SourceId > 0)
                            {
                                if (ordItmsObj.ContainsKey("portalcode"))
                                {
                                    TextValue = (string)Convert.ChangeType(ordItmsObj["portalcode"].ToString(), typeof(string));
                                }
                                else
                                {
                                    errors.Add("PortalCode doesn't exist in Payload");
                                }
                                // Leading zeros are removed as for the SKU. An empty or unmatched
                                // code leaves the id at 0 and is reported as invalid.
                                TextValue = TextValue.TrimStart('0');
                                if (!string.IsNullOrEmpty(TextValue))
                                {
                                    var syncInfo = await _sourceManager.GetSyncSettingAsync(srequest, SourceId, TextValue);
                                    if (syncInfo.Result != null)
                                    {
                                        IdValue = syncInfo.Result.RefId;
                                    }
                                }
                                else
                                {
                                    IdValue = 0;
                                }

                                if (IdValue == 0)
                                {
                                    errors.Add("Invalid PortalCode '" + TextValue + "'");
                                }
                                BillFromAddressId = IdValue;
                                BranchName = TextValue;
                                IdValue = 0;
                                TextValue = "";
                            }
                            #endregion

                            // Every line is tagged with the header's source name.
                            OrderItem_Req.SourceName = SourceName;

                            #region "Order-Items-OrderItemId & OrderId"
                            // For an existing order, each line is matched to a stored line by
                            // order and item, and the stored ids are copied so the save updates
                            // that line instead of adding one. A matched line with status 6 is
                            // queued for deletion, unless a line already kept in this payload has
                            // the same stored line id.
                            if (OrderId != 0 && ItemInfo.Result != null)
                            {
                                var OrderItemInfo = await _orderManager.GetOrderItembyOrderandItemAsync(srequest, OrderId, ItemInfo.Result.ItemId);
                                if (OrderItemInfo.Result != null)
                                {
                                    OrderItem_Req.OrderItemId = OrderItemInfo.Result.OrderItemId;
                                    OrderItem_Req.OrderId = OrderItemInfo.Result.OrderId;
                                    if (OrderItem_Req.OrderItemStatusId == 6 && OrderItems_Req.Find(x => x.OrderItemId == OrderItemInfo.Result.OrderItemId) is null)
                                    {
                                        // The ids are collected as a comma-separated string with a
                                        // trailing comma, such as "15,22,", and passed as one
                                        // value to DeleteOrderItemsAsync.
                                        RemoveOrderItemIds = RemoveOrderItemIds + OrderItemInfo.Result.OrderItemId.ToString() + ",";
                                    }
                                }
                            }
                            #endregion

                            // Status-6 lines are left out of the list written back to the payload.
                            if (OrderItem_Req.OrderItemStatusId != 6)
                            {
                                OrderItems_Req.Add(OrderItem_Req);
                            }
                        }
                        // The save sees only the checked lines, with their resolved ids,
                        // quantities and prices, in place of what the caller sent.
                        dictObj["OrderItems"] = System.Text.Json.JsonSerializer.Serialize(OrderItems_Req);
                        // fetch Order items which are removed in payload; they are deleted from db once the order has no error
                        if (OrderId != 0)
                        {
                            // Matching is by ItemId against the kept lines, so a stored line whose
                            // item is no longer sent, or whose only payload line had status 6, is
                            // queued as well.
                            var orderItemsToRemove = (await _orderManager._GetOrderItemsAsync(srequest, OrderId)).Result.Where(old => !OrderItems_Req.Any(newItems => newItems.ItemId == old.ItemId)).ToList();
                            orderItemsToRemove.ForEach(x => RemoveOrderItemIds = RemoveOrderItemIds + x.OrderItemId.ToString() + ",");
                        }
                    }
                    else
                    {
                        errors.Add("OrderItems doesn't exist in Payload");
                    }
                    #endregion

                    #region "Branch and BillFromAddress"
                    // For sales orders a non-empty "shipfromaddressid_value" is kept as sent. For
                    // other types it is kept only when "shipfromaddressid" is also present. When
                    // nothing is kept, including when the key is missing, TextValue stays empty
                    // and the ship-from fields are filled from the last portal code's id and text.
                    if (dictObj.ContainsKey("shipfromaddressid_value"))
                    {
                        if (OrderTypeId == (int)OrderType.SalesOrder)
                        {
                            var val_ = Convert.ToString(dictObj["shipfromaddressid_value"]);
                            if (!string.IsNullOrEmpty(val_))
                            {
                                TextValue = (string)Convert.ChangeType(dictObj["shipfromaddressid_value"].ToString(), typeof(string));
                            }
                        }
                        else if (dictObj.ContainsKey("shipfromaddressid"))
                        {
                            TextValue = (string)Convert.ChangeType(dictObj["shipfromaddressid_value"].ToString(), typeof(string));
                        }
                    }
                    else
                    {
                        errors.Add("ShipPortalCode doesn't exist in Payload");
                    }

                    if (string.IsNullOrEmpty(TextValue))
                    {
                        dictObj["shipfromaddressid"] = BillFromAddressId;
                        dictObj["shipfromaddressid_value"] = BranchName;
                    }
                    IdValue = 0;
                    TextValue = "";
                    #endregion

                    #region "BillFromAddress"
                    // For order type 2 from a known source, the bill-from address is taken from
                    // the payload with the same text-and-id checks, and the resolved id replaces
                    // BillFromAddressId.
                    if (OrderTypeId == 2 && SourceId > 0)
                    {
                        if (dictObj.ContainsKey("billfromaddressid_value"))
                        {
                            TextValue = (string)Convert.ChangeType(dictObj["billfromaddressid_value"].ToString(), typeof(string));
                        }
                        else
                        {
                            errors.Add("PortalCode doesn't exist in Payload");
                        }

                        if (dictObj.ContainsKey("billfromaddressid"))
                        {
                            IdValue = Convert.ChangeType(dictObj["billfromaddressid"].ToString(), typeof(long));
                        }
                        else
                        {
                            IdValue = 0;
                        }
                        if (string.IsNullOrEmpty(TextValue))
                        {
                            errors.Add("PortalCode is required");
                        }
                        else if (IdValue == 0)
                        {
                            errors.Add("Invalid PortalCode '" + TextValue);
                        }
                        BillFromAddressId = IdValue;
                        IdValue = 0;
                        TextValue = "";
                    }
                    #endregion

                    // The two addresses swap roles by order type. For sales orders the billing
                    // address becomes AddressId and the bill-from address becomes BranchId; for
                    // every other type it is the other way round. AddressId drives the sales
                    // person lookup, and BranchId drives the company and series lookups.
                    var AddressId = 0L;
                    var BranchId = 0L;
                    if (OrderTypeId == (int)OrderType.SalesOrder)
                    {
                        AddressId = BillingAddressId;
                        BranchId = BillFromAddressId;
                    }
                    else
                    {
                        AddressId = BillFromAddressId;
                        BranchId = BillingAddressId;
                    }

                    #region "BranchId, BillFromAddressId"
                    // Only sales orders write the branch and bill-from fields back, and both are
                    // labelled with the portal code text held in BranchName.
                    if (OrderTypeId == (int)OrderType.SalesOrder)
                    {
                        dictObj["branchid"] = BranchId;
                        dictObj["branchid_value"] = BranchName;

                        dictObj["billfromaddressid"] = BillFromAddressId;
                        dictObj["billfromaddressid_value"] = BranchName;
                    }
                    #endregion

                    // When an organization id is sent, its default organization contact is written
                    // as orgcontactid. An unknown organization leaves the field as it was and adds
                    // no error.
                    if (dictObj.ContainsKey("organizationid"))
                    {
                        long organizationId = Convert.ChangeType(dictObj["organizationid"].ToString(), typeof(long));
                        var organizationInfo = await _organizationManager.GetOrganizationByIdAsync(srequest, organizationId);
                        if (organizationInfo.Result != null)
                        {
                            var ocid = organizationInfo.Result.DefaultOrgContactId;
                            dictObj["orgcontactid"] = ocid;
                        }
                    }

                    #region "Order- SalesPerson"
                    // The sales person is the manager linked to the line of business and
                    // AddressId. No match is recorded as an error.
                    var salespersonInfo = await _contactManager.GetManagerAsync(srequest, LobId, AddressId);
                    if (salespersonInfo.Result != null)
                    {
                        var slp = salespersonInfo.Result.EmployeeId;
                        dictObj["salespersonid"] = slp;
                    }
                    else
                    {
                        errors.Add("SalesPerson is Required");
                    }
                    #endregion

                    #region "Order- PaymentTerm"
                    // The configured default payment term replaces any paymenttermid in the
                    // payload. If none is configured, an error is recorded.
                    var paymentTermInfo = await _paymentTermManager.GetDefaultPaymentTermAsync(srequest);
                    if (paymentTermInfo.Result != null)
                    {
                        var ptID = paymentTermInfo.Result.PaymentTermId;
                        dictObj["paymenttermid"] = ptID;
                    }
                    else
                    {
                        errors.Add("PaymentTerm is Required");
                    }
                    #endregion

                    #region "Order-Company"
                    // The company comes from the branch record for BranchId. A branch that is not
                    // found gives an error.
                    var companyInfo = await _companyManager.GetBranchAsync(srequest, BranchId);
                    if (companyInfo.Result != null)
                    {
                        var companyid = companyInfo.Result.CompanyId;
                        dictObj["companyid"] = companyid;
                    }
                    else
                    {
                        errors.Add("Company is Required");
                    }
                    #endregion

                    #region "Order-Series"
                    // A series is chosen only when the payload has none, either because the refno
                    // matched no order and seriesid was removed above, or because none was sent.
                    // Order type values other than the two handled leave AppName empty for the app
                    // lookup.
                    if (!dictObj.ContainsKey("seriesid"))
                    {
                        long seriesId = 0;
                        long InstalledAppId = 0;
                        var AppName = "";
                        switch (OrderTypeId)
                        {
                            case (int)OrderType.SalesOrder:
                                AppName = "Bizgaze_Extension_Transact_SalesOrder_App_SalesOrder";
                                break;
                            case 2:
                                AppName = "Bizgaze_Extension_Transact_PurchaseOrder_App_PurchaseOrder";
                                break;
                        }
                        var installedAppInfo = await _appManager.GetInstalledAppAsync(srequest, AppName);
                        if (installedAppInfo.Result != null)
                        {
                            InstalledAppId = installedAppInfo.Result.InstalledAppId;
                        }

                        #region "series"
                        // Without a line of business or an installed app, no series is set and no
                        // error is added. The first matching rule decides: status 1 uses its
                        // series, and any other status returns the de-activated message at once.
                        // Without rules, the first active series of the app is used. These early
                        // returns skip the error list, so any errors collected so far are not
                        // reported.
                        if (LobId != 0 && InstalledAppId != 0)
                        {
                            var ruleInfo = await _ruleManager.GetSeriesSettingsAsync(srequest, LobId, BranchId, InstalledAppId);
                            if (ruleInfo.Result.Count > 0)
                            {
                                if (ruleInfo.Result[0].SeriesStatusId == 1)
                                {
                                    seriesId = ruleInfo.Result[0].SeriesId;
                                }
                                else
                                {
                                    return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "Configured Series ('" + ruleInfo.Result[0].SeriesName + "') is De-Activated. Please Activate/Re-Configure the Series to Continue.");
                                }
                            }
                            else
                            {
                                var seriesInfo = await _seriesManager.GetActiveSeriesListAsync(srequest, 0, InstalledAppId);
                                if (seriesInfo.Result != null)
                                {
                                    if (seriesInfo.Result.Count > 0)
                                    {
                                        seriesId = seriesInfo.Result[0].SeriesId;
                                    }
                                    else
                                    {
                                        return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "No Series Found");
                                    }
                                }
                                else
                                {
                                    return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "No Series Found");
                                }
                            }
                            // The chosen series is written only inside this branch, so a payload
                            // that skipped the lookup reaches the save without seriesid.
                            dictObj["seriesid"] = seriesId;
                        }
                        #endregion
                    }
                    #endregion

                    // Dropped lines are deleted only when every check passed, so a rejected
                    // payload leaves the stored order lines in place. A failed delete adds its
                    // message and turns the result into an error.
                    if (errors.Count == 0 && !string.IsNullOrEmpty(RemoveOrderItemIds))
                    {
                        var delResponse = await _orderManager.DeleteOrderItemsAsync(request, OrderId, RemoveOrderItemIds);
                        if (delResponse.Status == ResponseStatus.Error)
                        {
                            errors.Add(delResponse.Message);
                        }
                    }

                    // All collected messages are returned together under the code "1".
                    if (errors.Count > 0)
                    {
                        return ActionResponse<FormActionResponse>.CreateErrorResponse("1", errors);
                    }


                    // The response object is the same payload with the resolved fields added, and
                    // PkValue is passed through from the provider object.
                    FormActionResponse formResponse = new FormActionResponse();
                    formResponse.Obj = dictObj as ExpandoObject;
                    formResponse.PkValue = defaultPkValue;
                    return ActionResponse<FormActionResponse>.CreateSuccessResponse("Success", formResponse);
                }
                else
                {
                    // Requests without the integration key are passed through unchanged.
                    FormActionResponse formResponse = new FormActionResponse();
                    formResponse.Obj = dictObj as ExpandoObject;
                    formResponse.PkValue = defaultPkValue;
                    return ActionResponse<FormActionResponse>.CreateSuccessResponse("Success", formResponse);
                }
            }

            // A null request object ends here, which returns success with a null Obj.
            FormActionResponse formResponse1 = new FormActionResponse();
            formResponse1.Obj = dictObj as ExpandoObject;
            formResponse1.PkValue = defaultPkValue;
            return ActionResponse<FormActionResponse>.CreateSuccessResponse("Success", formResponse1);
        }
    }
}
