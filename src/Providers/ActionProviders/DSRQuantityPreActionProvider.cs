/*
 * Prepares a form's incoming request object by turning its isincluded and isrequired flags into 1
 * or 0 and looking up a matching row in bizgazemobil_dsrvolumesetting by quarter, year, customer
 * tag, flags, employee tag and target config. When a row matches, its id is copied into the
 * request and its comma-separated item list is carried forward. The item found by the request's
 * SKU is appended when its name matches the request's item name and it is not already listed. The
 * modified request object is returned as the form data together with the default primary key.
 */
using Bizgaze.Transact.Inventory.Managers;
using System.Collections.Generic;
using System.Dynamic;
using System.Threading.Tasks;
using Unibase.Data.Expressions;
using Unibase.Data.Sql;
using Unibase.Platform.Data;
using Unibase.Platform.Forms.Providers;
using Unibase.Platform.Keys;
using Convert = System.Convert;

namespace Dramedex.Providers.ActionProviders
{
    public class DSRQuantityPreActionProvider : BaseFormActionProvider, IFormActionProvider
    {

        public string ControllerClass => "Dramedex.Providers.ActionProviders.DSRQuantityPreActionProvider";
        public string FormActionName => "DSRQuantityPreActionProvider";
        public string Description => "DSR Quantity Pre Action Provider";

        public UniqueKey UniqueId => Transact.Actions.DSRQuantityPreActionProvider;
        public int ActionType => 1;

        public async Task<ActionResponse<FormActionResponse>> ExecuteAsync(ActionRequest request, FormActionProviderObject providerObject)
        {
            var idValue = providerObject.IdValue;
            var reqObject = providerObject.RequestObject;
            var docParametersList = providerObject.DocParametersList;
            var PKValue = providerObject.DefaultPKValue;

            SelectRequest selectRequest = SelectRequest.FromRequest(request);

            // Same object as RequestObject seen as a dictionary, so every write below changes what
            // is returned. Each key read below must be present and non-null, or the indexer or
            // ToString throws.
            IDictionary<string, dynamic> reqDictObj = reqObject;

            var itemManager = Unibase.Dependency.DependencyConfig.Resolve<IItemManager>();

            string ItemIds = "";

            int isincluded = 0;
            int isrequired = 0;

            var quarter = Convert.ChangeType((reqDictObj["quarter"]).ToString(), typeof(string)).ToString();
            var year = Convert.ChangeType((reqDictObj["year"]).ToString(), typeof(string)).ToString();
            var customerTag = Convert.ChangeType((reqDictObj["customertag"]).ToString(), typeof(string)).ToString();
            var itemName = Convert.ChangeType((reqDictObj["itemname"]).ToString(), typeof(string)).ToString();
            var sku = Convert.ChangeType((reqDictObj["sku"]).ToString(), typeof(string)).ToString();
            var isincludeds = Convert.ChangeType((reqDictObj["isincluded"]).ToString(), typeof(string)).ToString();
            var isrequireds = Convert.ChangeType((reqDictObj["isrequired"]).ToString(), typeof(string)).ToString();
            var dsrvolumesettingid = Convert.ChangeType((reqDictObj["dsrvolumesettingid"]).ToString(), typeof(string)).ToString();
            var employeetagid = Convert.ChangeType((reqDictObj["employeetagid"]).ToString(), typeof(string)).ToString();
            var dsrtargetconfigid = Convert.ChangeType((reqDictObj["dsrtargetconfigid"]).ToString(), typeof(string)).ToString();

            // Only the text "true", in any letter case, sets the flag. Any other value, such as
            // "1" or "", gives 0, and the string in the request is replaced by the integer.
            if (isincludeds.ToString().ToLower() == "true")
            {
                reqDictObj["isincluded"] = 1;
                isincluded = 1;
            }

            else
            {
                reqDictObj["isincluded"] = 0;
                isincluded = 0;
            }

            if (isrequireds.ToString().ToLower() == "true")
            {
                reqDictObj["isrequired"] = 1;
                isrequired = 1;
            }

            else
            {
                reqDictObj["isrequired"] = 0;
                isrequired = 0;
            }

            // The caller's own filter is kept and the request fields are ANDed onto it. Item name,
            // SKU and dsrvolumesettingid take no part in the match.
            Exp filt = selectRequest.Filter();
            filt &= Exp.Eq("quarter", quarter);
            filt &= Exp.Eq("year", year);
            filt &= Exp.Eq("customertag", customerTag);


            filt &= Exp.Eq("isincluded", isincluded);
            filt &= Exp.Eq("isrequired", isrequired);

            filt &= Exp.Eq("employeetagid", employeetagid);
            filt &= Exp.Eq("dsrtargetconfigid", dsrtargetconfigid);


            Select select = new Select()
            .Columns("dsrvolumesettingid", "itemids")
            .From("bizgazemobil_dsrvolumesetting")
            .Where(filt);

            List<Unibase.Data.Parameter> parameters = new List<Unibase.Data.Parameter>();
            parameters.Add(new Unibase.Data.Parameter("@quarter", quarter));
            parameters.Add(new Unibase.Data.Parameter("@year", year));
            parameters.Add(new Unibase.Data.Parameter("@customertag", customerTag));
            parameters.Add(new Unibase.Data.Parameter("@isincluded", isincluded));
            parameters.Add(new Unibase.Data.Parameter("@isrequired", isrequired));
            // Both ids must parse as Int64 here, so an empty or non-numeric value throws
            // FormatException.
            parameters.Add(new Unibase.Data.Parameter("@employeetagid", Convert.ToInt64(employeetagid)));
            parameters.Add(new Unibase.Data.Parameter("@dsrtargetconfigid", Convert.ToInt64(dsrtargetconfigid)));


            var dt = await GetDataTableAsync(selectRequest, select, parameters);

            if (dt != null)
            {
                // Only the first matching row is used. With no row, dsrvolumesettingid keeps the
                // value sent in the request and ItemIds stays empty.
                if (dt.Rows.Count > 0)
                {
                    reqDictObj["dsrvolumesettingid"] = dt.Rows[0]["dsrvolumesettingid"];
                    // A trailing comma is added so the containment check and the append below
                    // treat every id alike. For example, "5,19" becomes "5,19,".
                    ItemIds = dt.Rows[0]["itemids"].ToString() + ",";
                }
            }
            else
            {
                ItemIds = "";
            }

            var sku_modified = Convert.ChangeType((reqDictObj["sku"]).ToString(), typeof(string)).ToString();
            var response = await itemManager.GetItemBySKUAsync(selectRequest, sku_modified);


            if (response.Result != null)
            {
                // The leading comma makes the check match whole ids only. With ItemIds "5,19," and
                // ItemId 9, it searches ",5,19," for ",9,", finds nothing, and gives "5,19,9,".
                // The name comparison is exact and case-sensitive.
                if (response.Result.ItemName == itemName && !("," + ItemIds).Contains("," + response.Result.ItemId + ","))
                {
                    ItemIds += response.Result.ItemId + ",";
                }
                // If no row matched and the name differed, ItemIds is empty and the request's
                // itemids is left as sent. The same holds when the SKU lookup returns no item,
                // even if a row was found.
                if (!string.IsNullOrEmpty(ItemIds))
                {
                    // Removes the trailing separator, so "5,19,9," is stored as "5,19,9".
                    ItemIds = ItemIds.TrimEnd(',');
                    reqDictObj["itemids"] = ItemIds;
                }
            }

            FormActionResponse formData = new FormActionResponse();
            // The `as` cast yields null if the request object is not an ExpandoObject.
            formData.Obj = reqDictObj as ExpandoObject;
            formData.PkValue = PKValue;
            return ActionResponse<FormActionResponse>.CreateSuccessResponse("success", formData);
        }


        /// <summary>
        /// Empty list; no app keys are given.
        /// </summary>
        public List<UniqueKey> AppliedApps => new List<UniqueKey>();



    }
}
