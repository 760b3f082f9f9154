/*
 * Maps one row of dramedex_aritemsettings, an item's points and auto-order quantity, for the
 * platform data layer. GetQuery reads the four columns the properties hold, and GetDefaultSort
 * orders rows by their id.
 */
using Unibase.Data.Sorting;
using Unibase.Data.Sql;
using Unibase.Platform.Data;

namespace Dramedex.Infos
{
    public class ARItemSettings : BaseInfo, IInfo
    {
        public string __TableName => "dramedex_aritemsettings";
        public long ARItemSettingId { get; set; }
        public long ItemId { get; set; }
        public decimal Points { get; set; }
        public decimal AutoOrderQty { get; set; }
        public enum Property
        {
            ARItemSettingId,
            ItemId
        }

        public SortList GetDefaultSort()
        {
            var sort = new SortList();
            sort.Add(new Sort("aritemsettingid"));
            return sort;
        }

        public override Select GetQuery()
        {
            // Table name and column names are lowercase, to match the default sort key.
            return new Select().From(__TableName).Columns("aritemsettingid", "itemid", "points", "autoorderqty");
        }
    }
}
