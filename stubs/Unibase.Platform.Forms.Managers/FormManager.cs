// Stand-in for the Bizgaze/Unibase platform: forms, and the save of a form's values into the table of its main document.
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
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
        // Keys are matched to columns case-insensitively; values that are not columns of the table are left out.
        public async Task<ActionResponse> SaveDynFormAsync(ActionRequest request, long formId, ExpandoObject values)
        {
            var form = (await GetFormAsync(SelectRequest.FromRequest(request), formId)).Result;
            if (form == null || string.IsNullOrEmpty(form.TableName))
                return ActionResponse<long>.CreateErrorResponse("1", "Form not found");
            var row = ((IDictionary<string, object>)values ?? new Dictionary<string, object>())
                .GroupBy(x => x.Key.ToLowerInvariant())
                .ToDictionary(x => x.Key, x => x.Last().Value);
            row.TryGetValue(form.PkColumn.ToLowerInvariant(), out var pkValue);
            var id = pkValue == null || Convert.ToString(pkValue) == "" ? 0L : Convert.ToInt64(pkValue);
            var options = new EntityOptions
            {
                Id = id,
                IsIdentity = true,
                IsNewEntity = id == 0,
                TableName = form.TableName,
                PkColumn = form.PkColumn
            };
            return await _repository.SaveAsync(request, options, row);
        }

        private async Task<SelectResponse<Form>> FirstFormAsync(SelectRequest request, Exp condition)
        {
            var select = new Select().From("unibase_forms").AllColumns().Where(condition);
            var form = UnibaseData.MapRows<Form>(await GetDataTableAsync(request, select, null)).FirstOrDefault();
            return SelectResponse<Form>.CreateSuccessResponse(form == null ? "Form not found" : "Success", form);
        }
    }
}
