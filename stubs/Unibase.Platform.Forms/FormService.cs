// Stand-in for the Bizgaze/Unibase platform: the form service that saves posted form data, under the current identity.
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using Unibase.Platform.Data;
using Unibase.Platform.Forms.Providers;
using Unibase.Platform.Services;

namespace Unibase.Platform.Forms
{
    public partial class FormService
    {
        public const string NewSalesmanAction = "NewSalesman";

        // Saves posted form data: "doctype" names the table, "primarykeycolumn" its key, "apicontroller" and
        // "apicontrolleraction" what posts it; the other values are the row. Answers the action it took.
        public async Task<ActionResponse<FormActionResponse>> ExecuteAsync(ExpandoObject postedData)
        {
            IDictionary<string, object> values = postedData;
            string Read(string name) => values.TryGetValue(name, out var value) ? Convert.ToString(value) : null;
            var table = Read("doctype");
            var pkColumn = Read("primarykeycolumn");
            if (string.IsNullOrWhiteSpace(table) || string.IsNullOrWhiteSpace(pkColumn))
                return ActionResponse<FormActionResponse>.CreateErrorResponse("400", "Posted data names no doc type and primary key column");
            var row = values.Where(x => !new[] { "doctype", "primarykeycolumn", "apicontroller", "apicontrolleraction" }.Contains(x.Key))
                .ToDictionary(x => x.Key, x => x.Value);
            var request = new ActionRequest { Identity = MakeService.Current };
            var saved = await BaseProvider._repository.SaveAsync(request,
                new EntityOptions { TableName = table, PkColumn = pkColumn, Id = row.TryGetValue(pkColumn, out var id) ? id : null }, row);
            if (saved.Status != ResponseStatus.Success)
                return ActionResponse<FormActionResponse>.CreateErrorResponse(saved.Code, saved.Message);
            var response = new FormActionResponse();
            response.Add(new ActionInfo
            {
                Id = saved.Result,
                ActionName = table,
                ActionPrimaryKey = saved.Result,
                RowId = saved.Result,
                ApiController = Read("apicontroller"),
                ApiControllerAction = Read("apicontrolleraction"),
                Message = saved.Message
            });
            return ActionResponse<FormActionResponse>.CreateSuccessResponse(saved.Message, response);
        }
    }
}
