/*
 * Runs after a form is saved: it reads the target definition id from the first document parameter
 * entry and asks the DBP manager to refresh the DBP plans for that definition. When the refresh
 * call finishes, it returns success with the request object unchanged.
 */
using Bizgaze.CRM.Companies.Managers;
using Bizgaze.CRM.Contacts.Infos;
using Bizgaze.CRM.Contacts.Managers;
using Bizgaze.CRM.Leads.Managers;
using Bizgaze.Transact.Opportunities.Requests;
using Microsoft.Extensions.DependencyModel;
using Dramedex.Managers;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Threading.Tasks;
using Unibase.Data;
using Unibase.Data.Expressions;
using Unibase.Data.Sql;
using Unibase.Dependency;
using Unibase.Platform.Data;
using Unibase.Platform.Forms.Providers;
using Unibase.Platform.Forms.Requests;
using Unibase.Platform.Keys;
using Bizgaze.Transact.Opportunities.Managers;
using Unibase.Platform.Apps.Managers;
using Bizgaze.Transact.Opportunities.Infos;
using AutoMapper;
using Bizgaze.Transact.Opportunities.Managers.Validators;
using FluentValidation.Results;
using Bizgaze.TM;
using Unibase.Data.Sql.Pipelets;
using Unibase.Data.Aggregate;
using Bizgaze.Transact.Salesplans;
using Bizgaze.Transact.Salesplans.Requests;
using Bizgaze.Transact.Salesplans.Infos;
using Bizgaze.Transact.Salesplans.Managers;
using Httpserver.RESTApi.RequestObjects;
using Bizgaze.TM.TargetDefinitions.Managers;

namespace Dramedex.Providers.ActionProviders
{
    /// <summary>
    /// The provider's key is also the only entry in its applied apps list.
    /// </summary>
    public class DBPTargetPercentagesActionProvider : BaseFormActionProvider, IFormActionProvider
    {
        public string ControllerClass => this.GetType().FullName;
        public string FormActionName => "DBPTargetPercentagesActionProvider";
        public string Description => "DBP Target Percentages ActionProvider";
        public UniqueKey UniqueId => Dramedex.Transact.Actions.DBPTargetPercentagesActionProvider;
        public int ActionType => 2;
        public List<UniqueKey> AppliedApps => new List<UniqueKey>() { Dramedex.Transact.Actions.DBPTargetPercentagesActionProvider };

        public async Task<ActionResponse<FormActionResponse>> ExecuteAsync(ActionRequest request, FormActionProviderObject providerObject)
        {
            var ent = providerObject.IdValue;
            ExpandoObject vars = providerObject.RequestObject;
            var docs = providerObject.DocParametersList;
            long PKid = providerObject.DefaultPKValue;
            IDictionary<string, object> dictObj = vars;
            // The explicit cast throws InvalidCastException if the entry is not a
            // List<DocParameter>.
            var docParameters = (List<DocParameter>)dictObj["DocParameters"];
            // Only the first entry is read, and an empty list throws ArgumentOutOfRangeException.
            IDictionary<string, object> parameters = docParameters[0].Parameters;
            // Convert.ToInt64 turns a null value into 0 and throws FormatException on non-numeric
            // text.
            var id = Convert.ToInt64(parameters["targetdefinitionid"]);

            // The refresh's result is not examined, so the success response below follows any
            // refresh that does not throw.
            await DependencyConfig.Resolve<IDBPManager>().RefreshDBPplansAsync(request, id);

            var retObj = new FormActionResponse { Obj = dictObj as ExpandoObject, PkValue = PKid };

            return ActionResponse<FormActionResponse>.CreateSuccessResponse("Sucess", retObj);
        }
    }
}
