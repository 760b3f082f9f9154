/*
 * Saves the lead and lead-product documents of a form submission into the secondary data store,
 * first replacing each foreign key with the id the same record has on the secondary side.
 * ExecuteAsync opens a transaction on the incoming request. It opens a second one on a request
 * flagged IsSecDataEnabled that carries a generated secondary identity, then walks the documents
 * in order. Original ids are resolved through sRequest. The matching secondary rows are found
 * through the secondary requests, by pairing primary remoteid or uniqueid values with secondary
 * versionguid or uniqueid values. Any lookup that finds nothing or disagrees returns an error
 * response before either commit is reached.
 */
using Unibase.Data.Sql;
using Unibase.Data.Expressions;
using Unibase.Platform.Data;
using Unibase.Platform.Forms.Providers;
using Unibase.Platform.Keys;
using System;
using System.Dynamic;
using System.Data;
using System.Threading.Tasks;
using System.Collections.Generic;
using Unibase.Security.Principal;
using Unibase.Data;
using Unibase.Dependency;
using Unibase.Platform.Common.Managers;
using Unibase.Platform.Forms.Defaults;
using Unibase.Platform.Forms.Requests;
using Unibase.Platform.Managers;

namespace Dramedex.Providers.ActionProviders
{
	/// <summary>
	/// Form action provider registered under the MBCLeadSave key; the properties below only return
	/// fixed values, and AppliedApps builds a new one-item list on each read.
	/// </summary>
	public class MBCLeadSaveActionProvider : BaseFormActionProvider, IFormActionProvider
	{
		public string ControllerClass
		{
			get { return "Dramedex.Providers.ActionProviders.MBCLeadSaveActionProvider"; }
		}

		public string FormActionName
		{
			get { return "MBCLeadSave"; }
		}

		public string Description
		{
			get { return "MBCLeadSave ActionProvider"; }
		}

		public UniqueKey UniqueId
		{
			get { return Dramedex.Transact.Actions.MBCLeadSave; }
		}

		public int ActionType
		{
			get { return 2; }
		}

		public List<UniqueKey> AppliedApps
		{
			get { return new List<UniqueKey> { Dramedex.Transact.Actions.MBCLeadSave }; }
		}

		public async Task<ActionResponse<FormActionResponse>> ExecuteAsync(ActionRequest request, FormActionProviderObject providerObject)
		{
			var obj = providerObject.RequestObject;
			var docParametersList = providerObject.DocParametersList;
			var defaultPkValue = providerObject.DefaultPKValue;
			// The primary transaction wraps the whole loop, and both commits sit after it, so they
			// run only when every document got through its lookups without an error return.
			using (var requestTrans = await request.BeginTransactionAsync())
			{
				SelectRequest sRequest = SelectRequest.FromRequest(request);
				// Second request with the caller's identity and IsSecDataEnabled set; it and
				// sec_sRequest are the handles for every secondary read and for the save.
				ActionRequest sec_aRequest = new ActionRequest() { Identity = request.Identity, IsSecDataEnabled = true };
				SelectRequest sec_sRequest = SelectRequest.FromRequest(sec_aRequest);

				var _UserManager = DependencyConfig.Resolve<IUserManager>();
				// Each secondary request gets its own generated secondary identity; sec_sRequest
				// was created before this replacement, so it is assigned separately instead of
				// keeping whatever it held at creation.
				sec_aRequest.Identity = await _UserManager.GenerateSecondaryIdentityAsync(sec_aRequest);
				sec_sRequest.Identity = await _UserManager.GenerateSecondaryIdentityAsync(sec_sRequest);
				// Begun after the identity replacement; the using declaration disposes it at the
				// end of the enclosing using block, after the commit calls.
				using var secTrans = await sec_aRequest.BeginTransactionAsync();
				foreach (DocParameter data in docParametersList)
				{
					// Never reassigned, so every document is saved with IsNewEntity set and
					// IsIdentity off, using the id already present in its parameters.
					var isNewEntity = true;
					
					var tablename = data.DocType;
					if (tablename == "bizgazemobil_mbcmccmtcleads")
					{
						// Each value is read with the dictionary indexer, so a missing key throws
						// instead of yielding null.
						object org_id = ((IDictionary<string, object>)data.Parameters)["contactid"];
						object cityid = ((IDictionary<string, object>)data.Parameters)["cityid"];
						object stateid = ((IDictionary<string, object>)data.Parameters)["stateid"];
						object districtid = ((IDictionary<string, object>)data.Parameters)["districtid"];
						object cin = ((IDictionary<string, object>)data.Parameters)["globalcin"];
						object stageid = ((IDictionary<string, object>)data.Parameters)["stageid"];

						//getting primary stagestatus-refstatusid and stagename init table1 
						object installedappid = ((IDictionary<string, object>)data.Parameters)["installedappid"];
						// Reads the primary stage's refstatusid, which later picks the equivalent
						// stage inside the secondary installed app.
						Select q1 = new Select()
										.From("unibase_stages")
										.InnerJoin("unibase_stagestatus", Exp.EqColumns("unibase_stages.stagestatusid", "unibase_stagestatus.stagestatusid"))
										.Columns("unibase_stagestatus.refstatusid", "unibase_stages.stagename")
										.Where(Exp.Eq("unibase_stages.stageid", stageid))
										.Where(Exp.Eq("unibase_stages.installedappid", installedappid));

						var param_q1 = q1.GetParameters(SqlDialect.Default());
						DataTable dt1 = await GetDataTableAsync(sRequest, q1, param_q1);

						// Stays 0 when the stage and app pair has no row, and the secondary stage
						// lookup then searches for refstatusid 0.
						int primarystagestatusid = 0;
						if (dt1.Rows.Count > 0)
						{
							primarystagestatusid = Convert.ToInt32(dt1.Rows[0]["refstatusid"]);

						}

						// fetching uniqueid of installedapp with the help of installedappid into a variable
						Select q2 = new Select()
									.From("unibase_installedapps")
									.AllColumns()
									.Where(Exp.Eq("unibase_installedapps.installedappid", installedappid));

						var param_q2 = q2.GetParameters(SqlDialect.Default());
						DataTable dt2 = await GetDataTableAsync(sRequest, q2, param_q2);
						// The installed app's uniqueid is the key both stores share; it is looked
						// up again on the secondary side after the location checks.
						string uniqueid = "";
						if (dt2.Rows.Count > 0)
						{
							uniqueid = dt2.Rows[0]["uniqueid"].ToString();
						}

						// Confirms in the primary store that the submitted contact, city,
						// district, state and cin fit together: the inner joins need an address
						// linking the contact to the city, the city to the district and the
						// district to the state, and each id must equal the submitted one; only
						// the first row is read.
						Select q = new Select().From("bizgazecrm_organizations org")
								 .InnerJoin("bizgazecrm_contacts", Exp.EqColumns("bizgazecrm_contacts.contactid", "org.organizationid"))
								 .InnerJoin("bizgazecrm_contactaddress ca", Exp.EqColumns("ca.contactid", "bizgazecrm_contacts.contactid"))
								 .InnerJoin("bizgazecrm_cities c", Exp.EqColumns("c.cityid", "ca.cityid"))
								 .InnerJoin("bizgazecrm_districts d", Exp.EqColumns("d.districtid", "c.districtid"))
								 .InnerJoin("bizgazecrm_states s", Exp.EqColumns("s.stateid", "d.stateid"))
								 .Columns("org.organizationid", "bizgazecrm_contacts.contactname", "bizgazecrm_contacts.remoteid as contactremoteid", "ca.cityid", "c.cityname", "c.remoteid as cityremoteid", "d.districtname", "d.districtid", "d.remoteid as districtremoteid", "coalesce(s.stateid, 0) as stateid", "s.statename", "s.remoteid as stateremoteid", "bizgazecrm_contacts.cin")
								 .Where(Exp.Eq("org.organizationid", org_id))
								 .Where(Exp.Eq("c.cityid", cityid))
								 .Where(Exp.Eq("s.stateid", (stateid)))
								 .Where(Exp.Eq("d.districtid", (districtid)))
								 .Where(Exp.Eq("bizgazecrm_contacts.cin", cin));
						var param_q = q.GetParameters(SqlDialect.Default());
						DataTable dt = await GetDataTableAsync(sRequest, q, param_q);

						if (dt.Rows.Count > 0)
						{
							object primcity_remoteid = dt.Rows[0]["cityremoteid"];
							object primstate_remoteid = dt.Rows[0]["stateremoteid"];
							object primdistrict_remoteid = dt.Rows[0]["districtremoteid"];
							object primcin = dt.Rows[0]["cin"];
							// Matches the primary remoteid values against the versionguid columns
							// of city, district and state, together with the cin, rather than
							// filtering on organization id.
							var q_sec = new Select().From("bizgazecrm_organizations org")
								 .InnerJoin("bizgazecrm_contacts", Exp.EqColumns("bizgazecrm_contacts.contactid", "org.organizationid"))
								 .InnerJoin("bizgazecrm_contactaddress ca", Exp.EqColumns("ca.contactid", "bizgazecrm_contacts.contactid"))
								 .InnerJoin("bizgazecrm_cities c", Exp.EqColumns("c.cityid", "ca.cityid"))
								 .InnerJoin("bizgazecrm_districts d", Exp.EqColumns("d.districtid", "c.districtid"))
								 .InnerJoin("bizgazecrm_states s", Exp.EqColumns("s.stateid", "d.stateid"))
								 .Columns("org.organizationid", "bizgazecrm_contacts.contactname", "bizgazecrm_contacts.versionguid as contacteversionguid", "ca.cityid", "c.cityname", "c.versionguid as cityversionguid", "d.districtname", "d.districtid", "d.versionguid as districtversionguid", "coalesce(s.stateid, 0) as stateid", "s.statename", "s.versionguid as stateversionguid", "bizgazecrm_contacts.cin")
								 .Where(Exp.Eq("c.versionguid", primcity_remoteid))
								 .Where(Exp.Eq("s.versionguid", (primstate_remoteid)))
								 .Where(Exp.Eq("d.versionguid", (primdistrict_remoteid)))
								 .Where(Exp.Eq("bizgazecrm_contacts.cin", primcin));
							var param_q_sec = q_sec.GetParameters(SqlDialect.Default());
							// Runs through sec_sRequest, so it reads with the secondary identity.
							DataTable dt_sec = await GetDataTableAsync(sec_sRequest, q_sec, param_q_sec);

							if (dt_sec.Rows.Count > 0)
							{

								object secondaryversionGuid_City = dt_sec.Rows[0]["cityversionguid"];
								object secondaryversionGuid_State = dt_sec.Rows[0]["stateversionguid"];
								object secondaryversionGuid_district = dt_sec.Rows[0]["districtversionguid"];
								object cin_sec = dt_sec.Rows[0]["cin"];

								// The query already filtered on these values, so equality fails
								// only when they come back as different runtime types, because
								// Object.Equals compares with the first value's own Equals; on a
								// match the form's cityid is replaced by the secondary one, and
								// state and district follow the same pattern.
								if (Object.Equals(primcity_remoteid, secondaryversionGuid_City))
								{

									((IDictionary<string, object>)data.Parameters)["cityid"] = dt_sec.Rows[0]["cityid"];

								}
								else
								{

									// Returning here leaves both using blocks before any commit
									// call, for this document and for every document already saved
									// in earlier iterations.
									return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "City does not matched");
								}
								if (Object.Equals(primstate_remoteid, secondaryversionGuid_State))
								{

									((IDictionary<string, object>)data.Parameters)["stateid"] = dt_sec.Rows[0]["stateid"];
								}
								else
								{

									return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "State does not matched");
								}

								if (Object.Equals(primdistrict_remoteid, secondaryversionGuid_district))
								{

									((IDictionary<string, object>)data.Parameters)["districtid"] = dt_sec.Rows[0]["districtid"];
								}
								else
								{

									return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "District does not matched");
								}
							}
							else
							{

								return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "City,State,District does not match");
							}
						}
						else
						{
							// No primary row means the submitted contact, location and cin do not
							// fit together, so the lead is rejected before any secondary lookup.
							return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "No Data Found");
						}
                        Select q4 = new Select()
                                            .From("unibase_installedapps")
                                            .AllColumns()
                                            .Where(Exp.Eq("unibase_installedapps.uniqueid", uniqueid));

                        var param_q4 = q4.GetParameters(SqlDialect.Default());
                        DataTable dt4 = await GetDataTableAsync(sec_sRequest, q4, param_q4);
                        // Every path that leaves this unset returns an error, so the stage query
                        // below only runs with an installedappid taken from the secondary row.
                        long primaryinstalledappid = 0;
                        if (dt4.Rows.Count > 0)
                        {
							object secondaryuniqueid = dt4.Rows[0]["uniqueid"];
							// uniqueid is a string, and string equality against an object holds
							// only for a string with the same characters, so a non-string value
							// from the row fails the check.
							if (Object.Equals(uniqueid, secondaryuniqueid))
							{


								primaryinstalledappid = Convert.ToInt64(dt4.Rows[0]["installedappid"]);
								((IDictionary<string, object>)data.Parameters)["installedappid"] = primaryinstalledappid;
							}

							else
							{
								return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "Installedapp does not match");

							}

						}
						else
						{
							return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "Installedapp does not match");
						}

						// Picks the stage of the mapped secondary app whose status has the same
						// refstatusid as the primary stage. Example: primary stageid 7 has
						// refstatusid 3; if the secondary app's stage with refstatusid 3 is
						// stageid 42, the form's stageid becomes 42. With several matching stages
						// only the first returned row is used.
						Select q5 = new Select()
									.From("unibase_stages")
										.InnerJoin("unibase_stagestatus", Exp.EqColumns("unibase_stages.stagestatusid", "unibase_stagestatus.stagestatusid"))
										.Columns("unibase_stagestatus.refstatusid", "unibase_stages.stagename", "unibase_stages.stageid")
									.Where(Exp.Eq("unibase_stagestatus.refstatusid", primarystagestatusid))
									.Where(Exp.Eq("unibase_stages.installedappid", primaryinstalledappid));

						var param_q5 = q5.GetParameters(SqlDialect.Default());
						DataTable dt5 = await GetDataTableAsync(sec_sRequest, q5, param_q5);
						if (dt5.Rows.Count > 0)
						{
							if (Convert.ToInt32(dt5.Rows[0]["refstatusid"]) == primarystagestatusid)
							{
								object secondarystageid = dt5.Rows[0]["stageid"];
								((IDictionary<string, object>)data.Parameters)["stageid"] = secondarystageid;
							}
							else
							{
								return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "Stage does not matched");
							}
						}
						else
						{
							return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "Stage does not matched");
						}
					
					}
					// A lead product only needs its item mapped: productid gives the item's
					// remoteid in the primary store, and the secondary item with that versionguid
					// gives the new productid. Example: primary item 15 with remoteid G maps to
					// secondary item 88 whose versionguid is G, so productid becomes 88.
					if (tablename == "bizgazemobil_mbcmccmtcleadproducts")
					{
						object productid = ((IDictionary<string, object>)data.Parameters)["productid"];
						Select q = new Select().From("bizgazetransact_items")
													.Columns("remoteid")
													.Where(Exp.Eq("itemid", productid));
						var param_q = q.GetParameters(SqlDialect.Default());
						DataTable dt = await GetDataTableAsync(sRequest, q, param_q);
						
						
						if (dt.Rows.Count > 0)
						{
						    
						    object primaryproduct_vguid = dt.Rows[0]["remoteid"];
							Select q_sec = new Select().From("bizgazetransact_items")
													.Columns("itemid", "versionguid")
													.Where(Exp.Eq("versionguid", primaryproduct_vguid));
							var param_q_sec = q_sec.GetParameters(SqlDialect.Default());
							DataTable dt_sec = await GetDataTableAsync(sec_sRequest, q_sec, param_q_sec);
							
							if(dt_sec.Rows.Count>0)
							{
							    
							    object secondaryproduct_vguid = dt_sec.Rows[0]["versionguid"];
							    if(Object.Equals(primaryproduct_vguid, secondaryproduct_vguid))
							    {
							        
							        object secondaryitemid = dt_sec.Rows[0]["itemid"];
							        ((IDictionary<string, object>)data.Parameters)["productid"] = secondaryitemid;
							    }
							    else
							    {
							        return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "Product does not matched");
							    }
							    
							    
							}
							else 
							{
							    return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "Product Data Not Found");
							}
							
							
						}
						else
						{
							return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "No Data Found");
						}

					}

					// Documents of any other DocType skip both mapping blocks and are saved with
					// their parameters unchanged apart from ownerid.
					var primaryKeyColumn = data.PrimaryKeyColumn;
					// The record keeps the id it was submitted with, while ownerid is overwritten
					// with the caller's TenantId whatever the form sent.
					var id = ((IDictionary<string, object>)data.Parameters)[primaryKeyColumn];
					((IDictionary<string, object>)data.Parameters)["ownerid"] = request.Identity.TenantId;
					EntityOptions options = new EntityOptions()
					{
						Id = id,
						IsIdentity = false,
						IsNewEntity = isNewEntity,
						TableName = data.DocType,
						PkColumn = data.PrimaryKeyColumn,
						IsExcludeFromAudit = false
					};
					// Saved through sec_aRequest, so the write goes out under the secondary
					// identity; each document is written as the loop reaches it, not batched.
					await BaseManager._repository.SaveAsync(sec_aRequest, options, data.Parameters);


				}
				// Each commit runs only when StartedLocal is set for that transaction, leaving a
				// transaction begun by an outer caller to be committed there; the secondary one is
				// committed before the primary.
				if (secTrans.StartedLocal)
				{
					await sec_aRequest.CommitTransactionAsync();
				}
				if (requestTrans.StartedLocal)
				{
					await request.CommitTransactionAsync();
				}
			}
			// The success response carries no object and echoes DefaultPKValue as the key,
			// unaffected by the ids written above.
			var actionResponseObject = new FormActionResponse();
			actionResponseObject.Obj = null;
			actionResponseObject.PkValue = defaultPkValue;
			return ActionResponse<FormActionResponse>.CreateSuccessResponse("success", actionResponseObject);
		}
	}
}
