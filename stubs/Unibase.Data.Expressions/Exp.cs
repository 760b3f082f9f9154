// Stand-in for the Bizgaze/Unibase platform: SQL conditions with named parameters.
using System.Collections.Generic;
using System.Linq;

namespace Unibase.Data.Expressions
{
    public partial class Exp
    {
        private readonly string _column;
        private readonly object _value;
        private readonly string _otherColumn;
        private readonly List<Exp> _parts;

        private Exp(string column, object value, string otherColumn, List<Exp> parts)
        {
            _column = column;
            _value = value;
            _otherColumn = otherColumn;
            _parts = parts;
        }

        public static Exp Empty => new Exp(null, null, null, new List<Exp>());

        public static Exp Eq(string column, object value) => new Exp(column.Trim(), value, null, null);

        public static Exp EqColumns(string column, string otherColumn) => new Exp(column.Trim(), null, otherColumn.Trim(), null);

        public bool IsEmpty => _parts != null && _parts.All(x => x.IsEmpty);

        public static Exp operator &(Exp left, Exp right)
        {
            var parts = new List<Exp>();
            foreach (var e in new[] { left, right })
            {
                if (e == null || e.IsEmpty)
                    continue;
                if (e._parts != null)
                    parts.AddRange(e._parts);
                else
                    parts.Add(e);
            }
            return new Exp(null, null, null, parts);
        }

        internal string Render(SqlContext context)
        {
            if (_parts != null)
                return string.Join(" AND ", _parts.Where(x => !x.IsEmpty).Select(x => x.Render(context)));
            if (_otherColumn != null)
                return _column + " = " + _otherColumn;
            if (_value == null)
                return _column + " IS NULL";
            return _column + " = " + context.Add(_column, _value);
        }
    }

    // Gives each parameter its name: the column's name after the last dot, numbered when repeated.
    internal class SqlContext
    {
        private readonly Dictionary<string, int> _counts = new Dictionary<string, int>();

        public List<Parameter> Parameters { get; } = new List<Parameter>();

        public string Add(string column, object value)
        {
            var name = column.Split('.').Last().Trim();
            if (_counts.TryGetValue(name.ToLowerInvariant(), out var count))
            {
                _counts[name.ToLowerInvariant()] = count + 1;
                name += count;
            }
            else
            {
                _counts[name.ToLowerInvariant()] = 1;
            }
            Parameters.Add(new Parameter("@" + name, value));
            return "@" + name;
        }
    }
}
