// Stand-in for the Bizgaze/Unibase platform: more select builder calls (columns by reference, conditions as text, update values).
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Unibase.Data.Expressions;
using Unibase.Platform.Services;

namespace Unibase.Data.Sql
{
    public partial class Select
    {
        // Selects that carry update values, in the order they were given them, per flow of calls.
        private static readonly AsyncLocal<List<Select>> Pending = new AsyncLocal<List<Select>>();

        private readonly Dictionary<string, object> _updates = new Dictionary<string, object>();

        public Select AddReference(string column) => Columns(column);

        // A condition written as "column=value" (the value as SQL text).
        public Select AddParameters(string condition)
        {
            var at = condition.IndexOf('=');
            return Where(Exp.EqColumns(condition.Substring(0, at), condition.Substring(at + 1)));
        }

        // A value to set, written as "column=value", of the named type.
        public Select AddParameters(string assignment, string type)
        {
            var at = assignment.IndexOf('=');
            return UpdateParameters(new DataValue(assignment.Substring(0, at).Trim().ToLowerInvariant(), assignment.Substring(at + 1)));
        }

        // A value to set on the selected rows when the select is run as a non-query.
        public Select UpdateParameters(DataValue value)
        {
            _updates[value.Name] = value.Value;
            Pending.Value ??= new List<Select>();
            if (!Pending.Value.Contains(this))
                Pending.Value.Add(this);
            return this;
        }

        // The update of the latest select with update values whose text this is, or null.
        internal static Update TakeUpdate(string sql)
        {
            var select = Pending.Value?.LastOrDefault(x => x.ToString() == sql);
            if (select == null)
                return null;
            Pending.Value.Remove(select);
            return new Update(select._from[0]).Values(select._updates).Where(select._where);
        }
    }
}
