// Stand-in for the Bizgaze/Unibase platform: sort orders of a query.
using System.Collections.Generic;
using System.Linq;
using Unibase.Data.Enums;

namespace Unibase.Data.Sorting
{
    public class Sort
    {
        public Sort(string column, SortOrder order = SortOrder.Asc)
        {
            Column = column;
            Order = order;
        }

        public string Column { get; set; }
        public SortOrder Order { get; set; }

        public override string ToString() => Column.Trim() + (Order == SortOrder.Desc ? " DESC" : " ASC");
    }

    public class SortList : List<Sort>
    {
        public override string ToString() => string.Join(", ", this.Select(x => x.ToString()));
    }
}
