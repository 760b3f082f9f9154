// Stand-in for the Bizgaze/Unibase platform: the SELECT builder, rendering plain SQL text.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Unibase.Data.Expressions;
using Unibase.Data.Sorting;

namespace Unibase.Data.Sql
{
    public class SqlDialect
    {
        public static SqlDialect Default() => new SqlDialect();
    }

    public partial class Select
    {
        private readonly List<string> _from = new List<string>();
        private readonly List<string> _columns = new List<string>();
        private readonly List<(string Kind, string Table, Exp On)> _joins = new List<(string, string, Exp)>();
        private Exp _where = Exp.Empty;
        private SortList _orderBy;
        private bool _count;

        public Select()
        {
        }

        public Select(string table)
        {
            _from.Add(table);
        }

        public Select From(string table)
        {
            _from.Add(table);
            return this;
        }

        public Select From(string[] tables)
        {
            _from.AddRange(tables);
            return this;
        }

        public Select FromQuery(string query)
        {
            _from.Add("(" + query + ") q");
            return this;
        }

        public Select Columns(params string[] columns)
        {
            _columns.AddRange(columns);
            return this;
        }

        public Select AllColumns()
        {
            _columns.Add("*");
            return this;
        }

        public Select SelectCount()
        {
            _count = true;
            return this;
        }

        public Select InnerJoin(string table, Exp on)
        {
            _joins.Add(("INNER JOIN", table, on));
            return this;
        }

        public Select LeftOuterJoin(string table, Exp on)
        {
            _joins.Add(("LEFT OUTER JOIN", table, on));
            return this;
        }

        public Select Where(Exp condition)
        {
            _where = _where & condition;
            return this;
        }

        public Select Where(string column, object value) => Where(Exp.Eq(column, value));

        public Select OrderBy(SortList sorts)
        {
            _orderBy = sorts;
            return this;
        }

        public List<Parameter> GetParameters(SqlDialect dialect)
        {
            var context = new SqlContext();
            Render(context);
            return context.Parameters;
        }

        public override string ToString() => Render(new SqlContext());

        internal string Render(SqlContext context)
        {
            var sql = new StringBuilder("SELECT ");
            sql.Append(_count ? "count(*)" : _columns.Count == 0 ? "*" : string.Join(", ", _columns));
            sql.Append(" FROM ").Append(string.Join(", ", _from));
            foreach (var join in _joins)
                sql.Append(' ').Append(join.Kind).Append(' ').Append(join.Table).Append(" ON ").Append(join.On.Render(context));
            if (!_where.IsEmpty)
                sql.Append(" WHERE ").Append(_where.Render(context));
            if (_orderBy != null && _orderBy.Count > 0)
                sql.Append(" ORDER BY ").Append(_orderBy);
            return sql.ToString();
        }
    }

    public class Update
    {
        private readonly string _table;
        private IDictionary<string, object> _values = new Dictionary<string, object>();
        private Exp _where = Exp.Empty;

        public Update(string table)
        {
            _table = table;
        }

        public Update Values(IDictionary<string, object> values)
        {
            _values = values;
            return this;
        }

        public Update Where(Exp condition)
        {
            _where = _where & condition;
            return this;
        }

        public List<Parameter> GetParameters(SqlDialect dialect)
        {
            var context = new SqlContext();
            Render(context);
            return context.Parameters;
        }

        public override string ToString() => Render(new SqlContext());

        internal string Render(SqlContext context)
        {
            var sets = _values.Select(x => x.Key + " = " + context.Add(x.Key, x.Value));
            var sql = "UPDATE " + _table + " SET " + string.Join(", ", sets);
            return _where.IsEmpty ? sql : sql + " WHERE " + _where.Render(context);
        }
    }
}
