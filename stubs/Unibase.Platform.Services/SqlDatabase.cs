// Stand-in for the Bizgaze/Unibase platform: SQL text run on the current identity's database.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Unibase.Data;
using Unibase.Data.Sql;
using Unibase.Security.Principal;

namespace Unibase.Platform.Services
{
    public partial class SqlDatabase
    {
        private readonly AppIdentity _identity;

        public SqlDatabase(AppIdentity identity)
        {
            _identity = identity;
        }

        // The rows of the query, or null where the query cannot run.
        public Task<DataTable> ExecuteDataTableAsync(string sql, params Parameter[] parameters)
        {
            try
            {
                return Task.FromResult(UnibaseData.Query(UnibaseData.Connection(_identity), sql, parameters?.ToList()));
            }
            catch (Exception)
            {
                return Task.FromResult<DataTable>(null);
            }
        }

        // Runs the statement; a select that was given update values runs as the update of its rows.
        public Task<int> ExecuteNonQueryAsync(string sql)
        {
            var update = Select.TakeUpdate(sql);
            if (update != null)
                return Task.FromResult(UnibaseData.Execute(UnibaseData.Connection(_identity), update.ToString(), update.GetParameters(SqlDialect.Default())));
            return Task.FromResult(UnibaseData.Execute(UnibaseData.Connection(_identity), sql, new List<Parameter>()));
        }
    }

    // A column and the value to set it to.
    public partial class DataValue
    {
        public DataValue(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; }
    }

    public static partial class DataExtensions
    {
        public static bool HasItems<T>(this IEnumerable<T> items) => items != null && items.Any();

        public static bool HasRows(this DataTable table) => table != null && table.Rows.Count > 0;
    }
}
