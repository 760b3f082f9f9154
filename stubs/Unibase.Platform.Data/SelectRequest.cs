// Stand-in for the Bizgaze/Unibase platform: selects that providers make over a schema or a named view, under the current identity.
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Unibase.Data;
using Unibase.Data.Sql;
using Unibase.Platform.Forms.Providers;
using Unibase.Platform.Services;

namespace Unibase.Platform.Data
{
    public partial class SelectRequest
    {
        public SelectRequest()
        {
        }

        // Selects the rows of a schema's table, under the current identity.
        public SelectRequest(EntitySchema schema)
        {
            Identity = MakeService.Current;
            Query = schema.Query ?? new Select().From(schema.SqlName).AllColumns();
        }

        // Selects the rows of a named view, under the current identity.
        public SelectRequest(string view, bool isView = true)
        {
            Identity = MakeService.Current;
            Query = new Select().From(view).AllColumns();
        }

        // The entities the select reads.
        public List<EntityOptions> Entities { get; set; } = new List<EntityOptions>();

        // Rows whose key columns hold the keys' values (the first of a comma-separated list), of the app when one is given.
        public SelectRequest Equal(IEnumerable<FormKey> keys, long appId, string appIdColumn)
        {
            foreach (var key in keys)
                AddWhere(key.Name, key.Value);
            if (appId != 0)
                AddWhere(appIdColumn, appId);
            return this;
        }

        // Rows whose column holds the value, of the app when one is given.
        public SelectRequest Equal(object value, long appId, string column)
        {
            AddWhere(column, value);
            if (appId != 0)
                AddWhere("appid", appId);
            return this;
        }
    }

    // A table as the form engine names it: its SQL name, its short name, the key under which posted rows of it arrive,
    // and the query its rows are read with (where it is more than the table's own columns).
    public partial class EntitySchema
    {
        public EntitySchema(string sqlName, Select query = null)
        {
            SqlName = sqlName;
            Query = query;
        }

        public string SqlName { get; }

        public Select Query { get; }

        public string Name => SqlName.Substring(SqlName.IndexOf('_') + 1);

        public string InsertSchemaName => "insert_" + SqlName;
    }
}
