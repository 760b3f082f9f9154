/*
 * Runs before the opportunity form action. It loads the opportunity named by the form keys, then
 * its form and stage. The pair of form script name and stage name picks a branch: one branch
 * checks for withdrawals and deposits, one checks for paid EMIs, and one adds a lost reason.
 * Matched branches may mark EMI items as refund requested and set an object key. With that key,
 * the opportunity detail is loaded, and a refurbished item on a qualifying order gets
 * ClientModificationAction appended to its transit actions. A failed check returns an unsucceeded
 * response whose enrichers carry the error message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using Bizgaze.TM.IoT.Devices.Managers;
using Bizgaze.Transact.Inventory.Managers;
using Bizgaze.Transact.Opportunities.Managers;
using Bizgaze.Transact.Opportunities.Requests;
using Dramedex.Managers;
using Dramedex.Views;
using Newtonsoft.Json;
using Unibase.Helpers.ExcelHelper;
using Unibase.Helpers.JsonHelper;
using Unibase.Platform.Apps.Managers;
using Unibase.Platform.Data;
using Unibase.Platform.Forms.Managers;
using Unibase.Platform.Forms.Providers;
using Unibase.Platform.Keys;
using static Unibase.Platform.Utilities.Filters;

namespace Dramedex.Providers.ActionProviders
{
	public partial class L360OpportunityPreActionProvider : BaseFormActionProvider, IFormActionProvider
	{
		public string ControllerClass => "Dramedex.Providers.ActionProviders.L360OpportunityPreActionProvider";

		public string FormActionName => "L360Opportunity";

        public string Description => "L360 Opportunity Pre ActionProvider";

        public UniqueKey UniqueId => Transact.Actions.L360Opportunity;

		public int ActionType => 1;

		public List<UniqueKey> AppliedApps => new List<UniqueKey> { };

		public async Task<ActionResponse<FormActionResponse>> ExecuteAsync(ActionRequest request, FormActionProviderObject providerObject)
		{
			// _pContent is a dictionary view of this same expando, so keys added through it show
			// up on _content.
			dynamic _content = new ExpandoObject();
			var _pContent = (IDictionary<string, object>)_content;

			// Stays 0 unless a matched branch sets it, and 0 skips the detail update block below.
			long objectKey = 0;
			SelectRequest _orequest = new SelectRequest(Dramedex.Views.Opportunity.Views.ivOpportunityL360Info, false);
			IDictionary<string, object> _enricher = new ExpandoObject();
			IDictionary<string, object> _enriches = new ExpandoObject();

			IOpportunityManager opportunityManager = GetManager<IOpportunityManager>(request.CurrentUser);
			ILeadManager leadManager = GetManager<ILeadManager>(request.CurrentUser);
			IFormManager formManager = GetManager<IFormManager>(request.CurrentUser);
			IStageManager stageManager = GetManager<IStageManager>(request.CurrentUser);
			IItemManager itemManager = GetManager<IItemManager>(request.CurrentUser);

			// Each key value may hold a comma separated list, and only its first entry is kept, so
			// "15,16" becomes "15".
			foreach (var pdata in providerObject.Key) { pdata.Value = pdata.Value.Split(",")[0]; }


			if (providerObject.Key.Any())
			{
				_orequest.Equal(providerObject.Key, request.AppId, Views.Opportunity.Fields.AppId);

				var _odata = await opportunityManager.GetAsync(_orequest);
				List<EmiItem> _values = null;
				if (_odata.IsSucceed)
				{
					// Only the first returned row is used.
					var opportunity = _odata.Model[0];
					var _lrequest = new SelectRequest(Dramedex.Views.Lead.Views.ivLead, false);
					_lrequest.Equal(opportunity.LeadKey.ObjectKey, request.AppId, "lead_key");

					var _ldata = await leadManager.GetAsync(_lrequest);
					if (_ldata.IsSucceed)
					{
						var lead = _ldata.Model[0];
					}

					var _formResponse = await formManager.GetByAppAsync(opportunity.FormAppKey, opportunity.FormKey, opportunity.FormPublishKey);

					var step = await stageManager.GetAsync(opportunity.Step);
					// _values is the opportunity's own EMI list, so status changes made in the
					// branches below appear in the EMIItems added later.
					_values = opportunity.EMIDetails.EmiItems;

					var stepKey = step.Model.ObjectState.Key;
					var stepName = step.Model.Name;


					// If no script and stage pair matches, objectKey stays 0 and the EMI items are
					// returned with their statuses unchanged.
					if (_formResponse.Model.ScriptName == "_Opportunity" && stepName == "L360 Cancellation")
					{
						var withdrawals = await GetData(1, opportunity.OpportunityId);
						var deposits = await GetData(2, opportunity.OpportunityId);

						// Both results must be non-null tables with at least one row. Otherwise
						// the method returns before any EMI status is changed.
						if (withdrawals == null || deposits == null || ((DataTable)withdrawals).Rows.Count == 0 || ((DataTable)deposits).Rows.Count == 0)
						{
							_enricher.Add("ErrorMessage", "There is No Withdraw/Deposit");

							return new ActionResponse<FormActionResponse>
							{
								Message = "There is No Withdraw/Deposit",
								IsSucceed = false,
								JsonModel = new FormActionResponse { Content = request.Content, Enrichers = _enricher }
							};
						}


						// Every EMI item is marked, whatever its previous status.
						foreach (var val in _values)
						{
							val.Status = "Refund Requested";
						}

						objectKey = opportunity.ObjectState.Key.ObjectKey;
					}
					else if (_formResponse.Model.ScriptName == "_Opportunity" && stepName == "L360 Details Update in Axis Partnerlite")
					{
						// This stage only sets a fixed lost reason and leaves EMI statuses alone.
						_pContent.Add("LostReason", "Client Cancellation");
						objectKey = opportunity.ObjectState.Key.ObjectKey;
					}
					else if (_formResponse.Model.ScriptName == "_OpportunityDetailView" && stepName == "L360 Cancellation")
					{
						var withdrawals = await GetData(1, opportunity.OpportunityId);
						var deposits = await GetData(2, opportunity.OpportunityId);

						if (withdrawals == null || deposits == null || ((DataTable)withdrawals).Rows.Count == 0 || ((DataTable)deposits).Rows.Count == 0)
						{
							_enricher.Add("ErrorMessage", "There is No Withdraw/Deposit");

							return new ActionResponse<FormActionResponse>
							{
								Message = "There is No Withdraw/Deposit",
								IsSucceed = false,
								JsonModel = new FormActionResponse { Content = request.Content, Enrichers = _enricher }
							};
						}

						foreach (var val in _values)
						{
							val.Status = "Refund Requested";
						}

						// The detail view form targets the opportunity details key instead of the
						// opportunity's own key.
						objectKey = opportunity.OpportunityDetailsKey.ObjectKey;
					}
					else if (_formResponse.Model.ScriptName == "_Opportunity" && stepName == "L360 Security Deposit Refund as per Clauses")
					{
						var emiDetails = opportunity.EMIDetails.EmiItems;

						// Status is trimmed and lowercased before comparing, so " Paid " and "LATE
						// PAYMENT" both count.
						if (emiDetails.Where(w => w.Status.Trim().ToLower() == "paid" || w.Status.Trim().ToLower() == "late payment").Count() == 0)
						{
							_enricher.Add("ErrorMessage", "There is No Paid/Late payment EMI for this opportunity to request refund.");

							return new ActionResponse<FormActionResponse>
							{
								Message = "There is No Paid/Late payment EMI for this opportunity to request refund.",
								IsSucceed = false,
								JsonModel = new FormActionResponse { Content = request.Content, Enrichers = _enricher }
							};
						}
						else
						{
							// Unlike the cancellation branches, only the paid or late payment
							// items become refund requested.
							foreach (var val in emiDetails.Where(w => w.Status.Trim().ToLower() == "paid" || w.Status.Trim().ToLower() == "late payment").ToList())
							{
								val.Status = "Refund Requested";
							}

							objectKey = opportunity.ObjectState.Key.ObjectKey;
							// Swaps the returned content for the opportunity. _pContent still
							// points at the first expando, so the EMIItems and notification keys
							// added below do not reach the returned content in this branch.
							_content = opportunity;
						}
                    }
				}

				// Both keys are added even when the opportunity lookup failed, in which case
				// EMIItems is null.
				_pContent.Add("EMIItems", _values);
				_pContent.Add("NextstepNotification", true);
			}


			if (objectKey > 0)
			{
				var opportunityDetailData = await opportunityManager.GetDetailAsync(new SelectRequest(Views.Opportunity.Views.ivOpportunityDetail, true)
																						.Equal(objectKey, request.AppId, Views.Opportunity.Fields.ObjectKey));

				var _orderType = opportunityDetailData.Model[0].OrderType;
				// The clause is converted to a number and must equal exactly 30 for the
				// refurbished check.
				var _securityClause = Convert.ToDouble(opportunityDetailData.Model[0].SecurityDepositClause);

				var _evaluateTransitActions = opportunityDetailData.Model[0].EvaluateTransitActions;

				var _clientModificationAction = FindTransitAction(_evaluateTransitActions, "clientmodificationaction");

				// The check proceeds only for L360 or L6014 orders with a 30 clause.
				// FindTransitAction must also return an empty result for clientmodificationaction,
				// so the action is not appended twice.
				if ((_orderType == "L360" || _orderType == "L6014") && _securityClause == 30 && string.IsNullOrEmpty(_clientModificationAction))
				{
					var itemData = await itemManager.GetAsync(new SelectRequest(Dramedex.Transact.Referrals.Inventory.Items.ivItemSerialInfo)
														.Equal(opportunityDetailData.Model[0].ItemModelBrand.Key.ObjectKey, request.AppId, Dramedex.Transact.Referrals.Inventory.Items.ObjectKey)
														);

					if (itemData.IsSucceed)
					{
						var itemSerial = (IDictionary<string, object>)itemData.Model[0].PropertyBag;

						// The material is read from the item's property bag, and any value
						// containing "Refurbished" qualifies.
						var _material = itemSerial["material"];
						if (Convert.ToString(_material).Contains("Refurbished"))
						{
							// Transit actions are stored as a JSON string array. Null is replaced
							// by an empty string, which deserializes to null, so the method falls
							// back to an empty array. For example, ["A"] becomes
							// ["A","ClientModificationAction"].
							var _transitActions = JsonConvert.DeserializeObject<string[]>(opportunityDetailData.Model[0].EvaluateTransitActions ?? "") ?? new string[0];

							var _appendETA = JsonConvert.SerializeObject(_transitActions.Append("ClientModificationAction"));

							var _param = new ExpandoObject();
							var _pObjects = (IDictionary<string, object>)_param;

							_pObjects.Add("EvaluateTransitActions", _appendETA);

							// Only the EvaluateTransitActions field is sent in the detail update.
							var opportunityDetailsData = await opportunityManager.UpdateDetailAsync(_param, objectKey, appId: request.AppId);
						}
					}
				}
			}

			// On success the provider's incoming enrichers are passed through, not the local
			// _enricher.
			return new ActionResponse<FormActionResponse>
			{
				IsSucceed = true,
				JsonModel = new FormActionResponse { Content = _content, Enrichers = providerObject.Enrichers }
			};
		}
	}
}
