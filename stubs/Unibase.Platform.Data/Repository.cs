// Stand-in for the Bizgaze/Unibase platform: the repository that saves rows and runs updates in the request's database.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Unibase.Data;
using Unibase.Data.Sql;

namespace Unibase.Platform.Data
{
    public partial class EntityOptions
    {
        public object Id { get; set; }
        public bool IsIdentity { get; set; }
        public bool IsNewEntity { get; set; }
        public string TableName { get; set; }
        public string PkColumn { get; set; }
        public bool IsExcludeFromAudit { get; set; }
    }

    public interface IRepository
    {
        Task<ActionResponse<long>> SaveAsync(ActionRequest request, EntityOptions options, IDictionary<string, object> values);
        int Execute(ActionRequest request, Update update);
    }

    public class Repository : IRepository
    {
        // Inserts a new row, or updates the row whose primary key column holds the id; only the table's own columns are written.
        public Task<ActionResponse<long>> SaveAsync(ActionRequest request, EntityOptions options, IDictionary<string, object> values)
        {
            var connection = UnibaseData.Connection(request.Identity);
            var columns = UnibaseData.Query(connection, "SELECT name FROM pragma_table_info(@table)", new List<Parameter> { new Parameter("@table", options.TableName) })
                .Rows.Cast<DataRow>().Select(r => Convert.ToString(r["name"]).ToLowerInvariant()).ToHashSet();
            var row = values.Where(x => columns.Contains(x.Key.ToLowerInvariant())).ToDictionary(x => x.Key.ToLowerInvariant(), x => x.Value);
            var id = Convert.ToInt64(options.Id ?? 0L);
            var exists = id != 0 && Convert.ToInt64(UnibaseData.Scalar(connection,
                "SELECT count(*) FROM " + options.TableName + " WHERE " + options.PkColumn + " = @__id", new List<Parameter> { new Parameter("@__id", id) })) > 0;
            if (exists)
            {
                row.Remove(options.PkColumn.ToLowerInvariant());
                Execute(request, new Update(options.TableName).Values(row).Where(Unibase.Data.Expressions.Exp.Eq(options.PkColumn, id)));
            }
            else
            {
                if (id == 0)
                    row.Remove(options.PkColumn.ToLowerInvariant());
                var parameters = row.Select(x => new Parameter("@" + x.Key, x.Value)).ToList();
                UnibaseData.Execute(connection, "INSERT INTO " + options.TableName + " (" + string.Join(", ", row.Keys) + ") VALUES (" +
                    string.Join(", ", row.Keys.Select(k => "@" + k)) + ")", parameters);
                if (id == 0)
                    id = Convert.ToInt64(UnibaseData.Scalar(connection, "SELECT max(" + options.PkColumn + ") FROM " + options.TableName, null));
            }
            return Task.FromResult(ActionResponse<long>.CreateSuccessResponse("Saved", id));
        }

        public int Execute(ActionRequest request, Update update) =>
            UnibaseData.Execute(UnibaseData.Connection(request.Identity), update.ToString(), update.GetParameters(SqlDialect.Default()));
    }
}
