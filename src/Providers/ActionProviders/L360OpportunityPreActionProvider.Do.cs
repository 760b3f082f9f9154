/*
 * Runs before a form save: when the incoming payload carries an "isintegration" key, it turns that
 * flat integration payload into an update of an existing opportunity. The payload's keys are
 * copied in lower case and the opportunity is found by its number. Its stored header fields seed
 * the outgoing record. Names sent for segmentation, opportunity type and subtype, stage and items
 * are resolved to ids through SQL lookups and manager calls. Segmentation ids are written to the
 * lead's information row, or through the marketing segmentation form, before the opportunity
 * itself is saved through its own form. Each validation or lookup failure returns an error
 * response at once, and a payload without the key passes straight through as success with the
 * default primary key.
 */
using Bizgaze.Transact.Opportunities.Infos;
using Bizgaze.Transact.Opportunities.Managers;
using Bizgaze.Transact.Opportunities.Requests;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Text.Json;
using System.Threading.Tasks;
using Unibase.Dependency;
using Unibase.Platform.Apps.Managers;
using Unibase.Platform.Data;
using Unibase.Platform.Forms.Infos;
using Unibase.Platform.Forms.Managers;
using Unibase.Platform.Forms.Providers;
using Unibase.Data.Sql;
using Unibase.Data.Expressions;
using Dramedex.Managers;
using Unibase.Data;
using Unibase.Data.Enums;
using Bizgaze.Transact.Inventory.Managers;
using System.Linq;
using Unibase.Platform.Apps.Infos;
using Dramedex.Infos;
using Bizgaze.Transact.Opportunities.Enums;
using System.Collections;
using Bizgaze.Transact.Inventory.Infos;

namespace Dramedex.Providers.ActionProviders
{
    public partial class L360OpportunityPreActionProvider : BaseFormActionProvider, IFormActionProvider
    {
        /// <summary>
        /// Returns either an error response or a success response. An error uses code "1" mostly
        /// for empty or unresolved input, and "417" for volume, form, stage, item and save
        /// failures. A success response carries the incoming payload as its object and the
        /// provider's default primary key.
        /// </summary>
        public async Task<ActionResponse<FormActionResponse>> Do(ActionRequest request, FormActionProviderObject providerObject)
        {
            var opportunityId = providerObject.IdValue;
            IDictionary<string, object> requestObject = providerObject.RequestObject;
            var docparams = providerObject.DocParametersList;
            object defaultPKValue = providerObject.DefaultPKValue;
            // Derived once from the action request and reused by every manager lookup below:
            // opportunity, lead, form, stage and item.
            var requestSelect = SelectRequest.FromRequest(request);
            if (requestObject != null)
            {
                // Only payloads that include this key take the integration path. Everything else
                // falls through to the plain success response at the end of the method.
                if (requestObject.ContainsKey("isintegration"))
                {
                    // Copy of the payload with every key lower-cased, so members can be read as
                    // req.name whatever the sender's casing, with values copied as they are. Two
                    // keys that differ only in case would collide in Add and throw.
                    dynamic req = new ExpandoObject();
                    foreach (var item in requestObject)
                    {

                        string key = item.Key;
                        object value = item.Value;
                        ((IDictionary<String, Object>)req).Add(key.ToLower(), value);

                    }
                    // Managers are resolved from the dependency container on each call rather than
                    // held as fields.
                    var _opportunityManager = DependencyConfig.Resolve<IOpportunityManager>();
                    var _leadManager = DependencyConfig.Resolve<ILeadManager>();
                    var _formManager = DependencyConfig.Resolve<IFormManager>();
                    var _stagemanager = DependencyConfig.Resolve<IStageManager>();
                    var _itemManager = DependencyConfig.Resolve<IItemManager>();
                    // Collects the fields sent to the opportunity form's save at the end. It
                    // starts from the stored opportunity and is then overlaid with payload values
                    // and resolved ids.
                    dynamic reqAPI = new ExpandoObject();
                    var reqstring = JsonSerializer.Serialize(requestObject).ToLower();
                    var opportunityNo = string.Empty;
                    // This test uses the lower-cased copy. When the key is absent, opportunityNo
                    // stays empty and the lookup below runs with an empty number, giving the
                    // "Opportunity Not Found" error if nothing matches.
                    if (((IDictionary<String, Object>)req).ContainsKey("opportunityno"))
                    {
                        // Through dynamic dispatch this accepts a string or null. A value of
                        // another type fails during runtime binding instead of reaching the check.
                        if (string.IsNullOrEmpty(req.opportunityno))
                            return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "opportunityno can't be empty");
                        opportunityNo = req.opportunityno.ToString();
                    }
                    var oppRes = await _opportunityManager.GetOpportunityByOpportunityNoAsync(requestSelect, opportunityNo);
                    // Everything below needs the stored opportunity. When none is found, the
                    // method returns a 417 error naming the number.
                    if (oppRes.Result != null)
                    {
                        // Starts as the opportunity's LobId and is replaced by the first item's
                        // LobId in the item loop further down.
                        var lobid = oppRes.Result.LobId;
                        // Reading a member the payload did not send throws at runtime on the
                        // expando, so all four volume keys and the consumption key must be
                        // present. Convert.ToInt64 turns null into 0 and rejects text that is not
                        // a whole number. Example: 100 + 50 + 0 + 20 = 170 against a yearly
                        // consumption of 150 returns the 417 error, while a total equal to the
                        // consumption passes. The grease volume is not part of the sum.
                        var volume =Convert.ToInt64( req.flagshipvolume)+ Convert.ToInt64(req.premiumvolume) + Convert.ToInt64(req.standardvolume) + Convert.ToInt64(req.oemvolume);
                        var yearlyconsumption= Convert.ToInt64(req.estimatedyearlyconsumpton);
                        if (volume > yearlyconsumption)
                            return ActionResponse<FormActionResponse>.CreateErrorResponse("417", $"Volume's must be less then Estimated Yearly Consumpton - {yearlyconsumption}");
                        // Header fields are copied from the stored opportunity so the save keeps
                        // them as they are. The payload has no way to override them.
                        reqAPI.opportunityid = oppRes.Result.OpportunityId;
                        reqAPI.salespersonid = oppRes.Result.SalesPersonId;
                        reqAPI.seriesid = oppRes.Result.SeriesId;
                        reqAPI.billingaddressid = oppRes.Result.BillingAddressId;
                        reqAPI.branchid = oppRes.Result.BranchId;
                        reqAPI.shipfromaddressid = oppRes.Result.ShipFromAddressId;
                        reqAPI.shippingaddressid = oppRes.Result.ShippingAddressId;
                        reqAPI.companyid = oppRes.Result.CompanyId;
                        reqAPI.lobid = oppRes.Result.LobId;
                        reqAPI.opportunitytypeid = oppRes.Result.OpportunityTypeId;
                        reqAPI.organizationid = oppRes.Result.OrganizationId;
                        reqAPI.refno = oppRes.Result.RefNo;
                        reqAPI.renewalopportunityid = oppRes.Result.RenewalOpportunityId;
                        reqAPI.leadid = oppRes.Result.LeadId;
                        reqAPI.distributoryearlygrossmargin = oppRes.Result.DistributorYearlyGrossMargin;
                        reqAPI.expirydate = oppRes.Result.ExpiryDate;
                        reqAPI.inventoryapplytype = oppRes.Result.InventoryApplyType;
                        // Three fields get fixed values instead of stored ones: this id is sent as
                        // 0, and the two recurrence fields as the strings "0" and "1".
                        reqAPI.dramedex_opportunityid = 0;
                        reqAPI.opportunitydate = oppRes.Result.OpportunityDate;
                        reqAPI.opportunityno = oppRes.Result.OpportunityNo;
                        reqAPI.recuriterations = "0";
                        reqAPI.recurtenuretypeid = "1";
                        // This is the stored total volume. The payload's individual volumes are
                        // passed on separately further down.
                        reqAPI.volume = oppRes.Result.Volume;
                        // Segmentation is keyed by the organization id, or by the lead id when the
                        // opportunity has no organization. Example: OrganizationId 0 and LeadId 42
                        // gives orgId 42.
                        var orgId = oppRes.Result.OrganizationId;
                        if (orgId == 0)
                        {
                            orgId = oppRes.Result.LeadId;
                        }
                        // Its Result decides further down whether the segmentation ids update an
                        // existing lead information row or are saved as a new segmentation record.
                        var leadinformation = await _leadManager.GetDramedexLeadByLeadIdAsync(requestSelect, orgId);
                        // The five segmentation ids stay 0 for any key the payload leaves out. A
                        // sent name that finds no row also leaves 0, which is then turned into a
                        // "not found" error.
                        DataTable lookupTable = null;
                        long customerSegmentId = 0;
                        long sectorChannelId = 0;
                        long subsectorSubChannelId = 0;
                        long customerSubChannelTypeId = 0;
                        long sizeBuyerId = 0;
                        // This and the following presence tests look at the original payload, not
                        // the lower-cased copy. Whether a differently cased key counts therefore
                        // depends on that dictionary's key comparison, while the value is always
                        // read from the lower-cased copy.
                        if (requestObject.ContainsKey("customersegment"))
                        {
                            if (string.IsNullOrEmpty(req.customersegment))
                                return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "Customer Segment can't be empty");

                            var customersegmentname= Convert.ToString(req.customersegment);
                            // The name is bound as a parameter, and the first column of the first
                            // matching row is taken as the customer segment id.
                            var q = "select customersegmentid,segmentname from mobilcases_customersegment where segmentname=@segmentname";
                            Select selectquery1 = new Select().FromQuery(q).AllColumns();
                            var parameterList = new List<Parameter>();
                            var dbContext = DependencyConfig.Resolve<IDbContext>();
                            parameterList.Add(new Parameter("@segmentname", customersegmentname));
                            lookupTable = await dbContext.GetTableAsync(GetConnection(request), selectquery1.ToString(), InstructionType.Text, parameterList);
                            // Only the first row is used if several rows share the name. No row
                            // leaves the id at 0 and returns "not found".
                            if (lookupTable!=null && lookupTable.Rows.Count>0)
                            {
                                customerSegmentId = Convert.ToInt64(lookupTable.Rows[0][0]);
                            }
                            if (customerSegmentId == 0)
                                return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "Customer Segment not found");

                        }
                        if (requestObject.ContainsKey("sectorchannel"))
                        {
                            if (string.IsNullOrEmpty(req.sectorchannel))
                                return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "Sector Channel can't be empty");
                            var sectorchannelname = Convert.ToString(req.sectorchannel);
                            // Sector channels are looked up within the segment resolved above. If
                            // no segment was sent, the filter uses 0, so a match depends on rows
                            // stored under segment id 0.
                            var q2 = $"select sectorchannelid,customersegmentid,sectorchannelname from mobilcases_sectorchannel where customersegmentid={ customerSegmentId} and sectorchannelname =@sectorchannelname";
                            Select selectquery2 = new Select().FromQuery(q2).AllColumns();
                            var parameterList2 = new List<Parameter>();
                            var dbContext2 = DependencyConfig.Resolve<IDbContext>();
                            parameterList2.Add(new Parameter("@sectorchannelname", sectorchannelname));
                            lookupTable = await dbContext2.GetTableAsync(GetConnection(request), selectquery2.ToString(), InstructionType.Text, parameterList2);
                            if (lookupTable != null && lookupTable.Rows.Count > 0)
                            {
                                sectorChannelId = Convert.ToInt64(lookupTable.Rows[0][0]);
                            }
                            if (sectorChannelId == 0)
                                return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "Sector Channel not found");

                        }
                        if (requestObject.ContainsKey("subsectorsubchannel"))
                        {
                            if (string.IsNullOrEmpty(req.subsectorsubchannel))
                                return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "Sub SectorSubChannel can't be empty");
                            var subsectorsubchannelname = Convert.ToString(req.subsectorsubchannel);
                            // This lookup and the two that follow are scoped to the resolved
                            // sector channel id (0 if none was sent), so a name is found only
                            // under that channel.
                            var q3 = $"select subsectorsubchannelid,sectorchannelid,subsectorchannelname from mobilcases_subsectorsubchannel where sectorchannelid={sectorChannelId} and subsectorchannelname =@subsectorchannelname";
                            Select selectquery3 = new Select().FromQuery(q3).AllColumns();
                            var parameterList3 = new List<Parameter>();
                            var dbContext3 = DependencyConfig.Resolve<IDbContext>();
                            parameterList3.Add(new Parameter("@subsectorchannelname", subsectorsubchannelname));
                            lookupTable = await dbContext3.GetTableAsync(GetConnection(request), selectquery3.ToString(), InstructionType.Text, parameterList3);
                            if (lookupTable != null && lookupTable.Rows.Count > 0)
                            {
                                subsectorSubChannelId = Convert.ToInt64(lookupTable.Rows[0][0]);
                            }
                            if (subsectorSubChannelId == 0)
                                return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "Sub SectorSubChannel not found");

                        }
                        if (requestObject.ContainsKey("customersubchanneltype"))
                        {
                            if (string.IsNullOrEmpty(req.customersubchanneltype))
                                return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "Customer Subchannel Type can't be empty");
                            var customersubchanneltypename = Convert.ToString(req.customersubchanneltype);
                            // Same scoping by sector channel as the sub-sector lookup above, with
                            // the subchannel type name bound as a parameter.
                            var q4 = $"select customersubchanneltypeid,sectorchannelid,customersubchannelname from mobilcases_customersubchanneltype where sectorchannelid={sectorChannelId} and customersubchannelname =@customersubchannelname";
                            Select selectquery4 = new Select().FromQuery(q4).AllColumns();
                            var parameterList4 = new List<Parameter>();
                            var dbContext4 = DependencyConfig.Resolve<IDbContext>();
                            parameterList4.Add(new Parameter("@customersubchannelname", customersubchanneltypename));
                            lookupTable = await dbContext4.GetTableAsync(GetConnection(request), selectquery4.ToString(), InstructionType.Text, parameterList4);
                            if (lookupTable != null && lookupTable.Rows.Count > 0)
                            {
                                customerSubChannelTypeId = Convert.ToInt64(lookupTable.Rows[0][0]);
                            }
                            if (customerSubChannelTypeId == 0)
                                return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "Customer Subchannel Type not found");

                        }
                        if (requestObject.ContainsKey("size"))
                        {
                            if (string.IsNullOrEmpty(req.size))
                                return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "SizeBuyer can't be empty");
                            var sizename = Convert.ToString(req.size);
                            // The size name resolves to a size-buyer id within the same sector
                            // channel, taken from the first column of the first row.
                            var q5 = $"select sizebuyerid,sectorchannelid,sizebuyername from mobilcases_sizebuyer where sectorchannelid={sectorChannelId} and sizebuyername =@sizebuyername";
                            Select selectquery5 = new Select().FromQuery(q5).AllColumns();
                            var parameterList5 = new List<Parameter>();
                            var dbContext5 = DependencyConfig.Resolve<IDbContext>();
                            parameterList5.Add(new Parameter("@sizebuyername", sizename));
                            lookupTable = await dbContext5.GetTableAsync(GetConnection(request), selectquery5.ToString(), InstructionType.Text, parameterList5);
                            if (lookupTable != null && lookupTable.Rows.Count > 0)
                            {
                                sizeBuyerId = Convert.ToInt64(lookupTable.Rows[0][0]);
                            }
                            if (sizeBuyerId == 0)
                                return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "Sub SectorSubChannel not found");

                        }


                        // These writes happen before the opportunity type, subtype, stage and item
                        // checks. A later error return therefore comes after the segmentation has
                        // already been sent.
                        if (leadinformation.Result != null)
                        {
                            // Every segmentation column is set, including ids left at 0 for keys
                            // the payload did not send. An omitted key therefore writes 0 over the
                            // stored value.
                            var query2 = new Dictionary<string, object>() {
                                    {"lastupdatedby",request.Identity.UserId },
                                    {"lastupdateddate",DateTime.UtcNow },
                                    {"customersegmentid",customerSegmentId },
                                    {"sectorchannelid",sectorChannelId},
                                    {"subsectorsubchannelid",subsectorSubChannelId },
                                    {"customersubchanneltypeid",customerSubChannelTypeId },
                                    {"sizebuyerid",sizeBuyerId }

                                };
                            // The row is matched on leadid equal to orgId, which holds the
                            // organization id whenever that is non-zero.
                            var q = new Update("mobilcrm_leadinformation").Values(query2).Where(Exp.Eq("leadid", orgId));
                            _repository.Execute(request, q);
                        }
                        else
                        {


                            // No lead information exists, so a new segmentation record is created
                            // through the named marketing segmentation form instead.
                            var ires = await _formManager.GetFormAsync(requestSelect, "Bizgaze_Platform_Crm_Marketing_Segmentation_Create_Marketing_Segmentation");
                            if (ires.Result != null)
                            {
                                // The new record is attached through contactid = orgId. The lead,
                                // lead information, behavior category and mobil lead ids are left
                                // at 0.
                                dynamic d = new ExpandoObject();
                                d.leadinformationid = 0;
                                d.leadid = 0;
                                d.contactid = orgId;
                                d.customerbehaviorcategoryid = 0;
                                d.customersegmentid = customerSegmentId;
                                d.customersubchanneltypeid = customerSubChannelTypeId;
                                d.sectorchannelid = sectorChannelId;
                                d.sizebuyerid = sizeBuyerId;
                                d.subsectorsubchannelid = subsectorSubChannelId;
                                d.mobilleadid = 0;
                                // A form id of 0 is treated the same as a missing form and returns
                                // the same 417 error.
                                if (ires.Result.FormId != 0)
                                {
                                    // The form is saved under a fresh action request that carries
                                    // only the caller's identity. Any non-success status returns
                                    // the save's message as a 417 error.
                                    ActionRequest actionreq = new() { Identity = request.Identity };
                                    dynamic segmentationRes = await _formManager.SaveDynFormAsync(actionreq, ires.Result.FormId, d);
                                    if (segmentationRes.Status != Unibase.Platform.Data.ResponseStatus.Success)
                                        return ActionResponse<FormActionResponse>.CreateErrorResponse("417", segmentationRes.Message.ToString());
                                   
                                }
                                else
                                {
                                    return ActionResponse<FormActionResponse>.CreateErrorResponse("417", "Marketing Segmentation Form Not Found");
                                }
                            }
                            else
                                return ActionResponse<FormActionResponse>.CreateErrorResponse("417", "Marketing Segmentation Form Not Found");

                        }


                        // Both stay 0 when not sent and are passed to the save as they are.
                        long opptype = 0;
                        long oppsubtype = 0;
                        if (requestObject.ContainsKey("opportunitytype"))
                        {
                            if (string.IsNullOrEmpty(req.opportunitytype))
                                return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "opportunitytype can't be empty");
                            string opportunitytypename = "";
                            opportunitytypename = Convert.ToString(req.opportunitytype);

                            // Opportunity type is matched by exact name, and the first column of
                            // the first row is taken as its id.
                            var q = "select opportunitytypeid,opportunitytypename from bizgazetransact_opportunitytypes where opportunitytypename=@opportunitytypename";
                            Select selectquery1 = new Select().FromQuery(q).AllColumns();
                            var parameterList = new List<Parameter>();
                            var dbContext = DependencyConfig.Resolve<IDbContext>();
                            parameterList.Add(new Parameter("@opportunitytypename", opportunitytypename));
                            lookupTable = await dbContext.GetTableAsync(GetConnection(request), selectquery1.ToString(), InstructionType.Text, parameterList);
                            if (lookupTable != null && lookupTable.Rows.Count > 0)
                            {
                                opptype = Convert.ToInt64(lookupTable.Rows[0][0]);
                            }

                            if (opptype == 0)
                                return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "OpportunityType not found");

                        }
                        if (requestObject.ContainsKey("opportunitysubtype"))
                        {
                            if (string.IsNullOrEmpty(req.opportunitysubtype))
                                return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "opportunitysubtype can't be empty");
                            string opportunitysubtypename = "";
                            opportunitysubtypename = Convert.ToString(req.opportunitysubtype);

                            // The subtype must belong to the type resolved just above. Without an
                            // opportunitytype key, the filter is opportunitytypeid=0.
                            var q = $"select  opportunitysubtypeid,opportunitysubtypename,opportunitytypeid  from bizgazetransact_opportunitysubtypes where opportunitysubtypename=@opportunitysubtypename and opportunitytypeid={opptype}";
                            Select selectquery1 = new Select().FromQuery(q).AllColumns();
                            var parameterList = new List<Parameter>();
                            var dbContext = DependencyConfig.Resolve<IDbContext>();
                            parameterList.Add(new Parameter("@opportunitysubtypename", opportunitysubtypename));
                            lookupTable = await dbContext.GetTableAsync(GetConnection(request), selectquery1.ToString(), InstructionType.Text, parameterList);
                            if (lookupTable != null && lookupTable.Rows.Count > 0)
                            {
                                oppsubtype = Convert.ToInt64(lookupTable.Rows[0][0]);
                            }

                            if (oppsubtype == 0)
                                return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "OpportunitySubType not found");

                        }


                        // Stage names are resolved within the opportunity's installed app. Without
                        // a stage key, stageid is not set on reqAPI at all, rather than set to 0.
                        if (requestObject.ContainsKey("stage"))
                        {
                            if (string.IsNullOrEmpty(req.stage))
                                return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "Stage can't be empty");
                            var stageName = Convert.ToString(req.stage);
                            var s = await _stagemanager.GetStageAsync(requestSelect, oppRes.Result.InstalledAppId, stageName);
                            if (s.Result != null)
                            {
                                reqAPI.stageid = s.Result.StageId;
                            }
                            else
                                return ActionResponse<FormActionResponse>.CreateErrorResponse("417", stageName + " Stage Not Found");

                        }

                        // These values are read straight from the lower-cased copy, so each key
                        // must be present or the dynamic read throws. The payload's
                        // expectedclosedate is sent as closedate.
                        reqAPI.description = req.description;
                        reqAPI.estimatedyearlyconsumpton = req.estimatedyearlyconsumpton;
                        reqAPI.flagshipvolume = req.flagshipvolume;
                        reqAPI.closedate = req.expectedclosedate;
                        reqAPI.premiumvolume = req.premiumvolume;
                        reqAPI.standardvolume = req.standardvolume;
                        reqAPI.oemvolume = req.oemvolume;
                        reqAPI.greasevolume = req.greasevolume;
                        reqAPI.opportunityname = req.opportunityname;
                        reqAPI.opportunitytype = opptype;
                        reqAPI.opportunitysubtype = oppsubtype;
                        // Ends up holding the opportunity item id of the last matched item, or 0
                        // when no items are sent.
                        long opportunityitemid = 0;
                        if (requestObject.ContainsKey("opportunityitems"))
                        {
                            dynamic temprequest = new ExpandoObject();
                            if (requestObject.ContainsKey("opportunityitems"))
                            {
                                // The items value is turned to text and parsed as a JSON array of
                                // objects. Text that is not such an array makes the
                                // deserialization below throw.
                                temprequest = req.opportunityitems.ToString();
                            }

                            // Values inside each parsed object arrive as JsonElement instances,
                            // which is why they are read through ToString before conversion.
                            var oppItems = JsonSerializer.Deserialize<List<ExpandoObject>>(temprequest);
                            var opItems = new List<Bizgaze.Transact.Opportunities.Infos.OpportunityItem>();
                            var ItemsReq = new List<Bizgaze.Transact.Opportunities.Requests.OpportunityItem>();
                            // Counts the items added so far and drives the line-of-business check
                            // below: the first item only sets lobid, and later ones must match it.
                            int di = 0;

                            foreach (var item in (oppItems as System.Collections.IEnumerable))
                            {
                                dynamic itr = new Bizgaze.Transact.Opportunities.Requests.OpportunityItem();
                                dynamic requestitems = new ExpandoObject();
                                // Item keys are lower-cased the same way as the top-level payload,
                                // so productcode and quantity are found whatever their casing.
                                foreach (var item2 in (item as System.Collections.Generic.IDictionary<string, object>))
                                {

                                    string key = item2.Key;
                                    object value = item2.Value;
                                    ((IDictionary<String, Object>)requestitems).Add(key.ToLower(), value);
                                }
                                // Entries without a productcode key are skipped and never added to
                                // the request list.
                                if (((IDictionary<String, Object>)requestitems).ContainsKey("productcode"))
                                {
                                    var prodcode = ((IDictionary<String, Object>)requestitems)["productcode"].ToString();
                                    var response = await _itemManager.GetItemBySKUAsync(requestSelect, prodcode);
                                    if (response.Result != null)
                                    {
                                        // A zero pack count or pack size is replaced by 1 to keep
                                        // the divisors in the pack and piece arithmetic below from
                                        // being zero.
                                        if (response.Result.PackCount == 0)
                                            response.Result.PackCount = 1;
                                        if (response.Result.PackSize == 0)
                                            response.Result.PackSize = 1;
                                        var itemId = response.Result.ItemId;
                                        var itemName = response.Result.ItemName;
                                        var prcid = response.Result.PriceListId;
                                        // Example: a first item from LobId 5 sets lobid to 5, even
                                        // if the opportunity had another. A second item from LobId
                                        // 7 then rolls the transaction back and returns "Items are
                                        // from multiple Lobs".
                                        if (di > 0 && lobid != response.Result.LobId)
                                        {
                                            await request.RollbackTransactionAsync();
                                            return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "Items are from multiple Lobs");
                                        }
                                        else
                                            lobid = response.Result.LobId;
                                        // The item must already be a line on this opportunity. Its
                                        // stored prices, discounts and units are reused, and only
                                        // the quantity comes from the payload.
                                        var oppItemres = await _opportunityManager.GetOpportunityItembyOpportunityandItemAsync(requestSelect, oppRes.Result.OpportunityId, itemId);
                                        if (oppItemres.Result != null)
                                        {
                                            opportunityitemid = oppItemres.Result.OpportunityItemId;
                                            // Without a quantity key, the request item is still
                                            // added but with none of these fields set.
                                            if (((IDictionary<String, Object>)requestitems).ContainsKey("quantity"))
                                            {
                                                var qty = Convert.ToDecimal(((IDictionary<String, Object>)requestitems)["quantity"].ToString());
                                                itr.ItemId = itemId;
                                                itr.OpportunityItemId = opportunityitemid;
                                                itr.AlternateUnitId = oppItemres.Result.AlternateUnitId;
                                                itr.DefaultSize = oppItemres.Result.DefaultSize;
                                                itr.DiscountAmount = oppItemres.Result.DiscountAmount;
                                                itr.DiscountGroupId = oppItemres.Result.DiscountGroupId;
                                                itr.DiscountPercent = oppItemres.Result.DiscountPercent;
                                                itr.DiscountValue = oppItemres.Result.DiscountValue;
                                                itr.ExchangeDC = oppItemres.Result.ExchangeDC;
                                                itr.ExpectedPrice = oppItemres.Result.ExpectedPrice;
                                                itr.HideOnInvoice = oppItemres.Result.HideOnInvoice;
                                                itr.IsAfterTax = oppItemres.Result.IsAfterTax;
                                                itr.IsFoc = oppItemres.Result.IsFoc;
                                                itr.ItemName = response.Result.ItemName;
                                                itr.OpportunityId = oppRes.Result.OpportunityId;
                                                itr.OptOutAmount = 0;
                                                // Packs is the quantity divided by units per pack
                                                // (count × size), rounded to 2 places with banker's
                                                // rounding. Pieces is what that rounding left over,
                                                // in units of pack size. Example: quantity 7, count
                                                // 3, size 1 gives Packs 2.33 and Pieces round(0.01)
                                                // = 0. Quantity 25, count 2, size 10 gives Packs
                                                // 1.25 and Pieces 0.
                                                itr.Packs = Math.Round(qty / (response.Result.PackCount * response.Result.PackSize), 2,MidpointRounding.ToEven);
                                                itr.Pieces = (int)Math.Round((qty - itr.Packs * response.Result.PackCount * response.Result.PackSize) / response.Result.PackSize, 0, MidpointRounding.ToEven);
                                                itr.PriceListId = response.Result.PriceListId;
                                                // Fixed values are price type 1, no reference item,
                                                // tax total 0 and opt-out amount 0. The row total is
                                                // the stored unit price times the new quantity, e.g.
                                                // 12.50 × 4 = 50.00.
                                                itr.PriceTypeId = 1;
                                                itr.Quantity = qty;
                                                itr.RefItemId = 0;
                                                itr.RefItemIds = "";
                                                itr.RefNo = "";
                                                itr.TaxTotal = 0;
                                                itr.RowTotal = oppItemres.Result.UnitPrice * qty;
                                                itr.UnitPrice = oppItemres.Result.UnitPrice;
                                            }
                                        }
                                        else
                                        {
                                            // An item that exists by SKU but is not a line on this
                                            // opportunity ends the whole request with a 417 error.
                                            return ActionResponse<FormActionResponse>.CreateErrorResponse("417", "Item Not Found");
                                        }
                                        ItemsReq.Add(itr);
                                        di++;
                                    }
                                    else
                                    {
                                        // An unknown SKU rolls back the request's transaction
                                        // before returning the error.
                                        request.RollbackTransaction();
                                        return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "Item with SKU " + prodcode + " not found");
                                    }
                                    prodcode = null;
                                    response = null;
                                }

                                itr = null;
                                requestitems = null;
                            }
                            // The item list is sent as a JSON string in OpportunityItems,
                            // alongside the last matched opportunity item id.
                            reqAPI.OpportunityItems = JsonSerializer.Serialize(ItemsReq);
                            reqAPI.opportunityitemid = opportunityitemid;
                            ItemsReq = null;
                        }




                        // The opportunity's own form is saved with the original request, unlike
                        // the segmentation save above, which uses a fresh request.
                        dynamic res = await _formManager.SaveDynFormAsync(request, oppRes.Result.FormId, reqAPI);
                        if (res.Status == Unibase.Platform.Data.ResponseStatus.Success)
                        {


                            var fResponse = new FormActionResponse();
                            // The success response hands back the incoming payload, not reqAPI.
                            // The as-cast yields null when the payload is not an ExpandoObject.
                            fResponse.Obj = requestObject as ExpandoObject;
                            fResponse.PkValue = defaultPKValue;
                            return ActionResponse<FormActionResponse>.CreateSuccessResponse("success", fResponse);
                        }
                        else
                            return ActionResponse<FormActionResponse>.CreateErrorResponse("417", res.Message);
                    }
                    else
                        return ActionResponse<FormActionResponse>.CreateErrorResponse("417", opportunityNo + " - Opportunity Not Found");
                }
            }
            // Reached when the payload is null or has no isintegration key. Nothing is changed,
            // and success is reported with the default primary key.
            var successResponse = new FormActionResponse();
            successResponse.Obj = requestObject as ExpandoObject;
            successResponse.PkValue = defaultPKValue;
            return ActionResponse<FormActionResponse>.CreateSuccessResponse("success", successResponse);
        }
    }
}
