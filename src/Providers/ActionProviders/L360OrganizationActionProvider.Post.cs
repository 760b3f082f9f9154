/*
 * Handles the post of an organization form by reshaping the submitted field bag and the document
 * parameters that travel with it. The public ExecuteAsync unpacks the provider object and passes
 * its id, field bag, parameter list and default key to the private overload. That overload strips
 * branch, company and country fields, resolves the employee name, and fills the user, branch,
 * contact, LOB and GSTIN parameters, adding extra ones to the shared docParametersList. When an id
 * is present it also adds tags and followers against the lead id, then checks that a records view
 * exists for the resolved branch before returning the field bag. Each step edits d and the
 * parameters in place, so later steps read what earlier ones wrote.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Bizgaze.CRM.Companies.Managers;
using Bizgaze.CRM.Contacts.Infos;
using Bizgaze.CRM.Contacts.Managers;
using Unibase.Platform.Apps.Helpers;
using Unibase.Platform.Apps.Managers;
using Unibase.Platform.Data;
using Unibase.Data;
using Unibase.Data.Sql;
using Unibase.Platform.Forms.Interfaces;
using Unibase.Platform.Forms.Managers;
using Unibase.Platform.Forms.Providers;
using Unibase.Platform.Forms.Requests;
using Unibase.Platform.Flow.Managers;
using Unibase.Platform.Flow.Requests;
using Unibase.Platform.Keys;
using Unibase.Platform.Objects.Helpers;
using Unibase.Platform.Paybacks.Managers;

using Bizgaze.Paybacks.Infos;
using Unibase.Platform.Apps.Infos;
using Unibase.Platform.Forms.Infos;
using Unibase.Platform.Forms.Requests.Builders;
using Unibase.Platform.Files.Managers;
using Unibase.Platform.Users.Helpers;



namespace Dramedex.Providers.ActionProviders
{
	public partial class L360OrganizationActionProvider: BaseFormActionProvider, IFormActionProvider
	{
		/// <summary>
		/// Uses the runtime type, so a derived provider reports its own assembly-qualified name
		/// rather than this class's.
		/// </summary>
		public string ControllerClass { get => GetType().AssemblyQualifiedName; }
		public string FormActionName { get => "L360OrganizationPost"; }
		public string Description { get => "L360Organization ActionProvider";  }
		public UniqueKey UniqueId { get => Transact.Actions.L360Organizaton; }
		public int ActionType { get => 2; }

		/// <summary>
		/// Returns early with an exception response when a contact, tag or follower call fails, or
		/// with a failure response for an unknown contact or an empty records view. A success
		/// response carrying d is returned only when IdValue is non-null.
		/// </summary>
		private async Task<ActionResponse<FormActionResponse>> ExecuteAsync(ActionRequest request, object IdValue,
			ExpandoObject obj, List<DocParameter> docParametersList, long defaultPKValue)
		{
			var req = new SelectRequest()
			{
				Entities = new List<EntityOptions>()
				{
					new EntityOptions(CRM.Entities.Organizations),
					new EntityOptions(CRM.Entities.OrganizationFields),
					new EntityOptions(CRM.Entities.OrganizationContacts),
					new EntityOptions(CRM.Entities.Contacts),
					new EntityOptions(CRM.Entities.ContactFields),
					new EntityOptions(CRM.Entities.ContactAddresses),
					new EntityOptions(CRM.Entities.ContactNumbers),
					new EntityOptions(CRM.Entities.ContactEmails),
					new EntityOptions(CRM.Entities.GstinDetails),

				}
			};
			// ExpandoObject implements IDictionary, so this cast yields the same object: every
			// removal and assignment below changes obj itself, and the caller sees those changes.
			var d = ((IDictionary<string, object>)obj);
			// The BranchId value is kept in branchIdValue so it can be put on the branch parameter
			// later, even though the field is gone from d.
			d.Remove("BranchId", out var branchIdValue);
			d.Remove("CompanyId");
			d.Remove("CountryId");

			// Employee
			if (!d.ContainsKey("Employee"))
				d["Employee"] = GetName().ToString();
			else
			{
				// A supplied Employee is treated as a contact id and replaced by that contact's
				// DisplayName, so Employee "42" becomes contact 42's display name. A failed lookup
				// or a missing contact stops the whole post.
				var contactManager = request.GetService<IContactManager>();
				var contactId = GetId(d["Employee"]);
				var contactResponse = await contactManager.GetAsync(request, contactId);
				if (!contactResponse.Success)
					return PrepareExceptionResponse<FormActionResponse>(contactResponse);
				if (contactResponse.Data == null)
					return PrepareFailureResponse<FormActionResponse>("Invalid contact " + contactId);
				d["Employee"] = contactResponse.Data.DisplayName;
			}
			// Document Steps

			var docParameters = request.GetParameter<List<DocParameter>>("DocParameters");
			// Find returns the first parameter of the given DocType, or null when there is none.
			// Variables that filter on the same DocType point to the same DocParameter object.
			var emailparam = docParameters?.Find(x => x.DocType == Dramedex.Entities.Users);
			var contactEmailparam = docParameters?.Find(x => x.DocType == Dramedex.Entities.Emails);
			var numberparam = docParameters?.Find(x => x.DocType == Dramedex.Entities.Numbers);
			var contactparam = docParameters?.Find(x => x.DocType == Dramedex.Entities.ContactsForOrgs);
			var branchparam = docParameters?.Find(x => x.DocType == Dramedex.Entities.UserBranchRelations);
			var customerparam = docParameters?.Find(x => x.DocType == Dramedex.Entities.Organizations);
			var contactsparam = docParameters?.Find(x => x.DocType == Dramedex.Entities.OrgsForOrgContact);
			var custparam = docParameters?.Find(x => x.DocType == Dramedex.Entities.Customer);
			var contdetailsparam = docParameters?.Find(x => x.DocType == Dramedex.Entities.ContactDetails);

			// These lookups reuse earlier DocTypes: organizationparam and gstindetailsparam match
			// customerparam, orgcontparam matches contactsparam, and contparam matches custparam.
			// Likewise contactnumParam matches numberparam, contactemailsParam matches
			// contactEmailparam, and orgcontactparam matches contactparam, so an edit through one
			// name shows through its twin.
			var gstindetailsparam = docParameters?.Find(x => x.DocType == Dramedex.Entities.Organizations);
			var orgcontparam = docParameters?.Find(x => x.DocType == Dramedex.Entities.OrgsForOrgContact);
			var contparam = docParameters?.Find(x => x.DocType == Dramedex.Entities.Customer);
			var contactnumParam = docParameters?.Find(x => x.DocType == Dramedex.Entities.Numbers);
			var contactemailsParam = docParameters?.Find(x => x.DocType == Dramedex.Entities.Emails);
			var contactAddrParam = docParameters?.Find(x => x.DocType == Dramedex.Entities.Addresses);
			var organizationparam = docParameters?.Find(x => x.DocType == Dramedex.Entities.Organizations);
			var orgcontactparam = docParameters?.Find(x => x.DocType == Dramedex.Entities.ContactsForOrgs);
			var dramedexLeadGenParam = docParameters?.Find(x => x.DocType ==Dramedex.Entities.LeadGeneration);
			// The User field decides whose name and email go onto the Users parameter. When it is
			// blank, the current user is used instead.
			var selectedUser = d.GetValue<string>("User");
			if (string.IsNullOrWhiteSpace(selectedUser))
			{
				var userId = GetCurrentUser(request);
				emailparam.RequestObject.Add("Name", GetName(userId));
				// Email is added only when a non-blank address is found, so an Email key on
				// emailparam later signals that one was found.
				var email = GetEmailWithUserId(request, userId);
				if (!string.IsNullOrWhiteSpace(email))
					emailparam.RequestObject.Add("Email", email);
			}

			else
			{
				emailparam.RequestObject.Add("Name", GetName(selectedUser));
				var email = GetEmailWithUserId(request, selectedUser);

				if (!string.IsNullOrWhiteSpace(email))
					emailparam.RequestObject.Add("Email", email);
			}

			// Because orgcontactparam is the same object as contactparam, this flag also travels
			// with the organization contact built further down.
			contactparam.RequestObject.Add("Contact.AddIfNotExists", true);
			contactsparam.RequestObject.Add("AddIfNotExists", true);
			contactsparam.RequestObject.Add("Contact.AddIfNotExists", true);
			custparam.RequestObject.Add("Contact.AddIfNotExists", true);
			if (contactsparam != null)
			{
				// When the OrgsForOrgContact parameter carries a non-null Contact, that parameter
				// gets the add-contact statement. Otherwise the ContactsForOrgs parameter gets the
				// add-org-contact statement.
				if (contactsparam.RequestObject.ContainsKey("Contact") && !contactsparam.RequestObject["Contact"].IsNull())
					contactsparam.SetStatementId(ContactsForOrgsPostActionProvider.AddContactId);
				else
					orgcontactparam.SetStatementId(ContactsForOrgsPostActionProvider.AddOrgContactId);
			}
			var orgmanager = request.GetService<ICompanyManager>();
			// The Organization field is read as a string and converted to long, and a null string
			// converts to 0. The LOB lookup runs against the forked app request.
			var getorgstatus = await orgmanager.GetLob(request.ForkUrApp(), Convert.ToInt64(d.GetValue<string>("Organization"))).Fork();

			if (getorgstatus?.Success == true && getorgstatus?.Data != null)
			{

				// Only the Customer, Prospect and Person LOBs are copied. A successful lookup
				// returning any other LOB leaves LOB unset, while a failed lookup or empty data
				// falls back to Prospect.
				if (getorgstatus.Data.Lob == "Customer" || getorgstatus.Data.Lob == "Prospect" || getorgstatus.Data.Lob == "Person")
				{

					organizationparam.RequestObject.Add("LOB", getorgstatus.Data.Lob);
				}
			}

			else
				organizationparam.RequestObject.Add("LOB", "Prospect");
			{
				// This braced block runs on every path, because the else above governs only the
				// Prospect line. A SalesPerson goes onto the branch parameter as User, and the
				// removed BranchId is added as a long only when it was present.
				if (!string.IsNullOrEmpty(d.GetValue<string>("SalesPerson")) && !branchIdValue.IsNull())

				{
					branchparam.RequestObject.Add("User", d.GetValue<string>("SalesPerson"));
					branchparam.RequestObject.Add("BranchId", Convert.ToInt64(branchIdValue));
				}
				else if (!string.IsNullOrEmpty(d.GetValue<string>("SalesPerson")))

				{
					branchparam.RequestObject.Add("User", d.GetValue<string>("SalesPerson"));
				}

			}


			// Copies the resolved email into the nested User object of the Customer parameter, so
			// both parameters carry the same address.
			if (emailparam.RequestObject.ContainsKey("Email"))
				contparam.RequestObject["User"]["Email"] = emailparam.RequestObject["Email"];

			// With an IdValue, the GSTIN entry is attached twice. It is nested under the
			// organization's GstinDetails and also queued as its own parameter with the add-GSTIN
			// statement, both tied to the organization id.
			if (IdValue != null)
			{
				var gstinParam = new DocParameter { DocType = Dramedex.Entities.GstinDetails, RequestObject = new ExpandoObject().ToKeyValue() };
				gstinParam.RequestObject["GstinNo"] = d.GetValue<string>("GstinNo");
				gstinParam.RequestObject["Organization"] = IdValue.ToString();

				organizationparam.RequestObject["Id"] = IdValue.ToString();
				organizationparam.RequestObject["GstinDetails"] = new[] { gstinParam.RequestObject };
				gstinParam.SetStatementId(GstinDetailsPostActionProvider.AddGstin);
				docParametersList.Add(gstinParam);
				// The ContactsForOrgs parameter becomes the primary contact of this organization,
				// named from the Name field and linked by the Contact id, and is queued for
				// saving.
				orgcontactparam.RequestObject["ContactName"] = d.GetValue<string>("Name");
				orgcontactparam.RequestObject["IsPrimary"] = true;
				orgcontactparam.RequestObject["Contact"]["Id"] = d.GetValue<long?>("Contact");
				orgcontactparam.RequestObject["Organization"] = IdValue.ToString();

				docParametersList.Add(orgcontactparam);
			}
			// Holds the lead information rows: CurrentStatus now, and CustomerId on the edit path.
			// The variable is later reused for the tag and follower requests.
			var requestObject = new ExpandoObject().ToKeyValue();
			requestObject["CurrentStatus"] = d.GetValue<string>("CurrentStatus");
			// On an organization edit, lead information is attached only if LeadSource or
			// CurrentStatus is non-null, and the organization parameter is always queued. On other
			// statements the lead generation parameter, when present, always gets the lead
			// information.
			if (organizationparam.StatementId == "OrganizationEdit")
			{
				requestObject["CustomerId"] = IdValue.ToString();
				if ((d.ContainsKey("LeadSource") && !d["LeadSource"].IsNull()) || !((object)requestObject["CurrentStatus"]).IsNull())
					organizationparam.RequestObject["L360OrganizationsLeadInformation"] = new[] { requestObject };
				docParametersList.Add(organizationparam);
			}
			else
			{
				if (dramedexLeadGenParam != null)
				{
				// An existing statement id is kept. Only a blank one is replaced by the one
				// GetDramedexLeadGenStatementId derives from the parameter's request object.
				if (string.IsNullOrWhiteSpace(dramedexLeadGenParam.StatementId))
					dramedexLeadGenParam.SetStatementId(GetDramedexLeadGenStatementId(dramedexLeadGenParam.RequestObject));
					dramedexLeadGenParam.RequestObject["L360OrganizationsLeadInformation"] = new[] { requestObject };
					docParametersList.Add(dramedexLeadGenParam);
				}

			}


			if (IdValue != null)
			{
				
				// The organization for the contact details comes from the OrgsForOrgContact field,
				// not from IdValue.
				var OrgId = GetId(d.GetValue<string>("OrgsForOrgContact"));
				var orgstatus = await orgmanager.GetAsync(request.ForkUrApp(), OrgId).Fork();
				var contactemailsparam = new DocParameter { DocType = Dramedex.Entities.Emails, RequestObject = new ExpandoObject().ToKeyValue() };
				var contactnumberparam = new DocParameter { DocType = Dramedex.Entities.Numbers, RequestObject = new ExpandoObject().ToKeyValue() };
				var contactAddrparam = new DocParameter { DocType = Dramedex.Entities.Addresses, RequestObject = new ExpandoObject().ToKeyValue() };
				if (orgstatus?.Success == true && orgstatus?.Data != null)
				{
					// Picks the default address, falling back to the first address. When the
					// organization has no addresses, no address parameter is queued.
					var orgaddr = orgstatus.Data?.OrganizationAddresses.Find(x => x.IsDefault)?.AddressId ??
					orgstatus.Data?.OrganizationAddresses.FirstOrDefault()?.AddressId;
					if (orgaddr != null)
					{
						contactAddrparam.RequestObject["AddressId"] = orgaddr.Value;
						docParametersList.Add(contactAddrparam);

					}


					// A non-null LeadSource is sent on the Customer parameter as a one-element
					// LeadSources array holding only its Id.
					if (d.ContainsKey("LeadSource") && !d["LeadSource"].IsNull())
						if (IdValue != null)

						{
							var leadSource = new Dictionary<string, object>()
						{
							{ "Id", d.GetValue<long?>("LeadSource") },


						};
							contparam.RequestObject["LeadSources"] = new[] { leadSource };

						}

					// The Number field becomes the single ContactNumbers entry. A statement id
					// already on the parameter is kept, and only a blank one is set to the
					// add-number statement.
					if (contactnumParam != null)
					{
						var numberEntry = new DocParameter { DocType = Dramedex.Entities.Numbers, RequestObject = new ExpandoObject().ToKeyValue() };
						numberEntry.RequestObject["Number"] = d.GetValue<string>("Number");
						contactnumParam.RequestObject["ContactNumbers"] = new[] { numberEntry.RequestObject };
						if (string.IsNullOrWhiteSpace(contactnumParam.StatementId))
							contactnumParam.SetStatementId(AddContactNumberToOrgContact);
					}

					// Same pattern as numbers: the Email field becomes the single ContactEmails
					// entry, and the statement is set only when blank.
					if (contactemailsParam != null)
					{
						var emailEntry = new DocParameter { DocType = Dramedex.Entities.Emails, RequestObject = new ExpandoObject().ToKeyValue() };
						emailEntry.RequestObject["Email"] = d.GetValue<string>("Email");
						contactemailsParam.RequestObject["ContactEmails"] = new[] { emailEntry.RequestObject };
						if (string.IsNullOrWhiteSpace(contactemailsParam.StatementId))
							contactemailsParam.SetStatementId(AddEmailsOrgCont);
					}
					// When isAnyFilled reports the lead information as filled, an Emails parameter
					// with an empty request object is appended.
					if (isAnyFilled(requestObject))
					{

						var docparameters = new DocParameter { DocType = Dramedex.Entities.Emails, RequestObject = new ExpandoObject().ToKeyValue() };
						docParametersList.Add(docparameters);
					}
				}

				var tagManager = request.GetService<ITagManager>();
				var followerManager = request.GetService<IFollowerManager>();
				// Tags and followers are attached to the LeadId field's id. Each tag is posted
				// separately as TagPost, and the first failure returns at once, skipping the
				// remaining tags.
				var leadId = GetId(d.GetValue<string>("LeadId"));
				var tags = d.GetValue<List<string>>("Tags");

				var tagList = new List<long>();

				if (tags != null)
					foreach (var tagId in tags)
					{
						requestObject = new Dictionary<string, dynamic>();
						requestObject.SetValue("EntityId", GetId(leadId.ToString()));
						requestObject.SetValue("Tags", GetId(tagId.ToString()));
						requestObject.SetValue("ActionName", "TagPost");

						var addRequest = new ActionRequest(request).SetParameters(requestObject);
						var tagResponse = await tagManager.AddAsync(addRequest);
						if (!tagResponse.Success)
							return PrepareExceptionResponse<FormActionResponse>(tagResponse);

						tagList.Add(tagResponse.Data.Id);
					}

				// The field is read under the key FolloweedBy exactly as spelled. Its value picks
				// the centre follower further down.
				var followedBy = d.GetValue<string>("FolloweedBy");
				var emailId = GetCurrentUserEmailId(request);

				//follower
				var followers = d.GetValue<List<long>>("Follower");

				// Each listed follower is added as an external, non-centre follower of the lead.
				// The returned ids are stored in d as followers, and the tag ids as tags.
				var followersList = new List<long>();
				if (followers != null)
					foreach (var follower in followers)
					{
						requestObject = new Dictionary<string, dynamic>();
						requestObject.SetValue("IsCentre", false);
						requestObject.SetValue("Type", Forms.FollowerTypes.Leads);
						requestObject.SetValue("EntityId", GetId(leadId.ToString()));
						requestObject.SetValue("IsFollower", false);
						requestObject.SetValue("IsExternalUser", true);
						requestObject.SetValue("User", follower.ToString());
						requestObject.SetValue("ActionName", "LeadPost");
						var addRequest = new ActionRequest(request).SetParameters(requestObject);

						var followerResponse = await followerManager.AddAsync(addRequest);
						if (!followerResponse.Success)
							return PrepareExceptionResponse<FormActionResponse>(followerResponse);

						followersList.Add(followerResponse.Data.Id);
					}

				d["followers"] = followersList;
				d["tags"] = tagList;
				//followed by
				requestObject = new Dictionary<string, dynamic>();
				// Exactly one centre follower is added: the FolloweedBy user when given, otherwise
				// the current user's email id.
				requestObject.SetValue("IsCentre", true);
				requestObject.SetValue("Type", Forms.FollowerTypes.Leads);
				requestObject.SetValue("EntityId", GetId(leadId.ToString()));
				requestObject.SetValue("IsFollower", false);
				requestObject.SetValue("IsExternalUser", false);
				requestObject.SetValue("ActionName", "LeadPost");

				if (!string.IsNullOrEmpty(followedBy))
				{
					requestObject["User"] = followedBy;
					var addRequest = new ActionRequest(request).SetParameters(requestObject);
					var followerResponse = await followerManager.AddAsync(addRequest);
					if (!followerResponse.Success)
						return PrepareExceptionResponse<FormActionResponse>(followerResponse);
				}
				else
				{
					requestObject["User"] = emailId;
					var addRequest = new ActionRequest(request).SetParameters(requestObject);
					var followerResponse = await followerManager.AddAsync(addRequest);
					if (!followerResponse.Success)
						return PrepareExceptionResponse<FormActionResponse>(followerResponse);
				}
				// With a SalesPerson, the branch name comes from the AppCode parameter parsed as
				// an integer branch id. For example, AppCode "12" selects the request branch with
				// Id 12, and a non-numeric code leaves branchname null.
				string branchname = null;
				string uservalue = selectedUser;
				if (d.GetValue<string>("SalesPerson") != null)
				{
					var branchCode = request.GetParameter<string>("AppCode");
					if (branchCode != null)
						if (int.TryParse(branchCode, out int branchId))
						{
							var branches = request.GetBranches().Find(x => x.Id == branchId);
							{
								if (branches != null)
									branchname = branches.Name;
							}
						}
					uservalue = d.GetValue<string>("SalesPerson");

				}

				// Without a SalesPerson, a selected user resolves the branch through AppCode in
				// the same way. When no user is selected, the branch comes from the current user's
				// record, and its name is used only if that user has at least one branch.
				if (d.GetValue<string>("SalesPerson") == null)
				{
					if (!string.IsNullOrWhiteSpace(selectedUser))
					{
						var branchCode = request.GetParameter<string>("AppCode");
						if (branchCode != null)
							if (int.TryParse(branchCode, out int branchId))
							{
								var branches = request.GetBranches().Find(x => x.Id == branchId);
								{

									if (branches != null)
										branchname = branches.Name;
								}
							}

					}
					else
					{
						var id = GetCurrentUser(request);
						Branch branch = null;
						var branchManager = request.GetService<IBranchManager>();
						var user = await request.GetService<IUserManager>().ForkForCRM().GetAsync(id);
						var branchResponse = await branchManager.ForkForCRM().GetByAsync(user);
						branch = branchResponse;
						if (user.UserBranches != null && user.UserBranches.Count > 0)
						{
							branchname = branch.Name;

						}
					}
				}

				// The branch name is sent as AppCode, with the lead view type, to the
				// Selectrecordsview sub-request. A null result produces a failure that names the
				// branch and carries the extra routing arguments.
				requestObject = new Dictionary<string, dynamic>();
				requestObject.SetValue("ViewTypeId", CRM.LeadViewTypeId);
				requestObject.SetValue("AppCode", branchname);

				var result = await FormsPostActionProvider.PostSubRequest(request, "Selectrecordsview", CRM.odataService, requestObject);
				if (result == null)
					return PrepareFailureResponse<FormActionResponse>($"No Options found for the branch {branchname}",
					"Account/SetManualFlow",
					 "WorkSpace",
					 request.OAuthUser.Tid,
					"bizopt");


				var managerResponse = new FormActionResponse();
				managerResponse.Message = "Organization created successfully";
				// The record returned is the edited field bag, now holding the employee name and
				// the followers and tags id lists.
				managerResponse.Record = d;

				var response = PrepareResponse(managerResponse, message: managerResponse.Message);
				response.Record = d;
				return response;
			}
			// Without an IdValue, none of the tag, follower or branch steps run, and the
			// parameters already added to docParametersList stay in the caller's list.
			return new ActionResponse<FormActionResponse>() { };
		}

		/// <summary>
		/// Unpacks the provider object into the private overload. The field bag and parameter list
		/// are passed by reference, so the overload's edits reach the provider object.
		/// </summary>
		public async Task<ActionResponse<FormActionResponse>> ExecuteAsync(ActionRequest request,
			FormActionProviderObject providerObject) =>
				await ExecuteAsync(request, providerObject.IdValue,
				providerObject.RequestObject, providerObject.DocParametersList, providerObject.DefaultPKValue);

		/// <summary>
		/// Builds a new empty list on each read.
		/// </summary>
		public List<UniqueKey> AppliedApps => new List<UniqueKey>();

	}
}
