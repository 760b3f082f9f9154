/*
 * Fills in lookup fields on an incoming form request before the form action continues. It reads
 * six values from the request object and uses the DSR name and distributor name to find a matching
 * employee, contact and tenant row. It then uses the distributor, contact, DSR config and employee
 * type ids to find an existing manual DSR target id. Each match writes into the same request
 * dictionary, and that dictionary is returned with the default primary key. When a query finds no
 * row, the request keeps whatever values it already had for those fields.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using Dramedex.Transact;
using Unibase.Data;
using Unibase.Data.Enums;
using Unibase.Data.Expressions;
using Unibase.Data.Sql;
using Unibase.Dependency;
using Unibase.Extensions;
using Unibase.Platform.Data;
using Unibase.Platform.Forms.Providers;
using Unibase.Platform.Keys;

namespace Dramedex.Providers.ActionProviders
{
    public class ManualDSRTargetPreActionProvider : BaseFormActionProvider, IFormActionProvider
    {
        public string ControllerClass => "Dramedex.Providers.ActionProviders.ManualDSRTargetPreActionProvider";
        public string FormActionName => "ManualDSRTargetPreActionProvider";
        public string Description => "Manual DSR Target Pre ActionProvider";
        public UniqueKey UniqueId => Actions.ManualDSRTargetPreActionProvider;
        public int ActionType => 1;
        /// <summary>
        /// Any error from either query or from the key conversions propagates, because nothing here
        /// catches exceptions.
        /// </summary>
        public async Task<ActionResponse<FormActionResponse>> ExecuteAsync(ActionRequest request, FormActionProviderObject providerObject)
        {
            ExpandoObject requestObj = providerObject.RequestObject;
            var defaultPKValue = providerObject.DefaultPKValue;

            var selectRequest = SelectRequest.FromRequest(request);
            // The ExpandoObject is used through its dictionary interface so that keys can be read
            // and written by string, and writes show up on the returned object.
            var requestDict = (IDictionary<string, dynamic>)requestObj;

            // Indexing a key that is not in the request throws, so all six keys must be present.
            var distributorId = Convert.ChangeType(requestDict["distributorid"].ToString(), typeof(string)).ToString();
            var contactid = Convert.ChangeType(requestDict["contactid"].ToString(), typeof(string)).ToString();
            var dsrconfigid = Convert.ChangeType(requestDict["dsrconfigid"].ToString(), typeof(string)).ToString();
            var employeeTypeId = Convert.ChangeType(requestDict["employeetypeid"].ToString(), typeof(string)).ToString();
            var contactname = Convert.ChangeType(requestDict["dsrname"].ToString(), typeof(string)).ToString();
            var distributorname = Convert.ChangeType(requestDict["distributorname"].ToString(), typeof(string)).ToString();

            // Both sides of each comparison are trimmed, so a name stored as " Ravi " still
            // matches "Ravi". Only the first returned row is used.
            var query = " select trim(ContactName) as ContactName, trim(tenantname) as distributorname,  e.ownerid as AssaignedTenantId, employeeid as ContactId from bizgazecrm_employees  e inner join   bizgazecrm_Contacts c on c.contactid = e.employeeid inner join unibase_tenants t on e.ownerid = t.tenantid where trim(ContactName)=@ContactName and trim(tenantname)=@DistributorName";
            List<Parameter> prms = new List<Parameter>();
            prms.Add(new Parameter("@ContactName", contactname));
            prms.Add(new Parameter("@DistributorName", distributorname));
            var t = await GetTableAsync(DependencyConfig.Resolve<Unibase.Data.IDbContext>(), GetConnection(request), query, InstructionType.Text, prms);
            if (t != null)
            {
                if (t.Rows?.Count > 0)
                {
                    requestDict["salespersonid"] = t.Rows[0]["ContactId"];
                    requestDict["salespersonid_contactname"] = t.Rows[0]["ContactName"];
                    requestDict["dsrassiginedcontactid_contactname"] = t.Rows[0]["ContactName"];
                    // This key receives the employee's owner tenant id from the join, not a
                    // contact id.
                    requestDict["dsrassiginedcontactid"] = t.Rows[0]["AssaignedTenantId"];
                }
            }
            // The lookup keeps any filter already on the select request and ANDs the four id
            // equalities onto it.
            var whereCondition = selectRequest.Filter();
            whereCondition = whereCondition & Exp.Eq("DistributorId", distributorId);
            whereCondition = whereCondition & Exp.Eq("ContactId", contactid);
            whereCondition = whereCondition & Exp.Eq("DsrConfigId", dsrconfigid);
            whereCondition = whereCondition & Exp.Eq("EmployeeTypeId", employeeTypeId);
            
            var select = new Select().Columns("DSRTargetId").From("bizgazemobil_manualdsrtarget").Where(whereCondition);

            List<Parameter> targetParameters = new List<Parameter>();
            // Convert.ToInt64 throws FormatException when an id is not numeric, for example "abc".
            // This happens even though the equality expressions above were built from the string
            // forms.
            targetParameters.Add(new Parameter("@DistributorId", Convert.ToInt64(distributorId)));
            targetParameters.Add(new Parameter("@ContactId", Convert.ToInt64(contactid)));
            targetParameters.Add(new Parameter("@DsrConfigId", Convert.ToInt64(dsrconfigid)));
            targetParameters.Add(new Parameter("@EmployeeTypeId", Convert.ToInt64(employeeTypeId)));
            var dt = await GetDataTableAsync(selectRequest, select, targetParameters);
            if (dt != null)
            {
                if (dt.Rows?.Count > 0)
                {
                    // If several targets match, only the first row's id is copied.
                    requestDict["dsrtargetid"] = dt.Rows[0]["DSRTargetId"];
                }
            }

            var res= new FormActionResponse {
                Obj = requestDict as ExpandoObject, PkValue = defaultPKValue
            };
            return ActionResponse<FormActionResponse>.CreateSuccessResponse("success", res);

        }
        /// <summary>
        /// Returns a new empty list on each access.
        /// </summary>
        public List<UniqueKey> AppliedApps => new List<UniqueKey>();
    }
}
