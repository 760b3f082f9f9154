// Stand-in for the Bizgaze/Unibase platform: forms, and the save of a form's values into the tables of its main and child documents.
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Unibase.Data;
using Unibase.Data.Expressions;
using Unibase.Data.Sql;
using Unibase.Platform.Data;
using Unibase.Platform.Forms.Infos;
using Unibase.Platform.Managers;

namespace Unibase.Platform.Forms.Managers
{
    public partial interface IFormManager : IManager
    {
        Task<SelectResponse<Form>> GetFormAsync(SelectRequest request, long formId);
        Task<SelectResponse<Form>> GetFormAsync(SelectRequest request, string uniqueId);
        Task<ActionResponse> SaveDynFormAsync(ActionRequest request, long formId, ExpandoObject values);
    }

    public partial class FormManager : BaseManager, IFormManager
    {
        public Task<SelectResponse<Form>> GetFormAsync(SelectRequest request, long formId) =>
            FirstFormAsync(request, Exp.Eq("unibase_forms.formid", formId));

        public Task<SelectResponse<Form>> GetFormAsync(SelectRequest request, string uniqueId) =>
            FirstFormAsync(request, Exp.Eq("unibase_forms.uniqueid", uniqueId));

        // Saves the values into the form's table: the row whose primary key the values hold is updated, else a row is added.
        // Keys are matched to columns case-insensitively; values that are not columns of the table are left out. A value named
        // as one of the form's child documents (unibase_formdocuments) holds its rows, a list or its JSON text: each row is
        // saved the same way into the child's table, with its parent column set to the saved id.
        public async Task<ActionResponse> SaveDynFormAsync(ActionRequest request, long formId, ExpandoObject values)
        {
            var form = (await GetFormAsync(SelectRequest.FromRequest(request), formId)).Result;
            if (form == null || string.IsNullOrEmpty(form.TableName))
                return ActionResponse<long>.CreateErrorResponse("1", "Form not found");
            var row = Lower(values);
            var saved = await SaveRowAsync(request, form.TableName, form.PkColumn, row);
            var select = new Select().From("unibase_formdocuments").AllColumns().Where(Exp.Eq("unibase_formdocuments.formid", formId));
            foreach (DataRow child in (await GetDataTableAsync(SelectRequest.FromRequest(request), select, null)).Rows)
            {
                if (!row.TryGetValue(Convert.ToString(child["propertyname"]).ToLowerInvariant(), out var rows) || rows == null)
                    continue;
                var list = rows is string text ? JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(text) : ((IEnumerable<object>)rows).Cast<IDictionary<string, object>>();
                foreach (var childRow in list)
                {
                    var childValues = Lower(childRow);
                    childValues[Convert.ToString(child["parentcolumn"]).ToLowerInvariant()] = saved.Result;
                    await SaveRowAsync(request, Convert.ToString(child["tablename"]), Convert.ToString(child["pkcolumn"]), childValues);
                }
            }
            return saved;
        }

        private static Dictionary<string, object> Lower(IDictionary<string, object> values) =>
            (values ?? new Dictionary<string, object>()).GroupBy(x => x.Key.ToLowerInvariant()).ToDictionary(x => x.Key, x => x.Last().Value);

        // Saves the row into the table through the repository: the row whose key the values hold is updated, else a row is added.
        internal static Task<ActionResponse<long>> SaveRowAsync(ActionRequest request, string table, string pkColumn, Dictionary<string, object> row)
        {
            row.TryGetValue(pkColumn.ToLowerInvariant(), out var pkValue);
            var id = pkValue == null || Convert.ToString(pkValue) == "" ? 0L : Convert.ToInt64(pkValue);
            var options = new EntityOptions
            {
                Id = id,
                IsIdentity = true,
                IsNewEntity = id == 0,
                TableName = table,
                PkColumn = pkColumn
            };
            return _repository.SaveAsync(request, options, row);
        }

        private async Task<SelectResponse<Form>> FirstFormAsync(SelectRequest request, Exp condition)
        {
            var select = new Select().From("unibase_forms").AllColumns().Where(condition);
            var form = UnibaseData.MapRows<Form>(await GetDataTableAsync(request, select, null)).FirstOrDefault();
            return SelectResponse<Form>.CreateSuccessResponse(form == null ? "Form not found" : "Success", form);
        }
    }
}
