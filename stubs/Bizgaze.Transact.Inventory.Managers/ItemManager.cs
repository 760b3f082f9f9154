// Stand-in for the Bizgaze/Unibase platform: the item manager, over bizgazetransact_items and the price lists.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bizgaze.Transact.Inventory.Infos;
using Unibase.Data;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;

namespace Bizgaze.Transact.Inventory.Managers
{
    public partial interface IItemManager : IManager
    {
        Task<SelectResponse<Item>> GetItemBySKUAsync(SelectRequest request, string sku);
        Task<SelectResponse<List<PointsItem>>> GetIsPointsItemsAsync(SelectRequest request, long lobId, decimal points, long branchId, bool includeAll, long organizationId, long priceListId, string itemIds);
    }

    public partial class ItemManager : BaseManager, IItemManager
    {
        // The item whose SKU is sku (leading zeros ignored on both sides); Result null where there is none.
        public Task<SelectResponse<Item>> GetItemBySKUAsync(SelectRequest request, string sku)
        {
            var key = (sku ?? "").Trim().TrimStart('0');
            if (key.Length == 0)
                return Task.FromResult(SelectResponse<Item>.CreateSuccessResponse(null, null));
            var table = UnibaseData.Query(GetConnection(request),
                "SELECT itemid, itemname, packcount, packsize, pricelistid, lobid FROM bizgazetransact_items " +
                "WHERE ltrim(sku, '0') = @sku ORDER BY itemid",
                new List<Parameter> { new Parameter("@sku", key) });
            return Task.FromResult(SelectResponse<Item>.CreateSuccessResponse(null, UnibaseData.MapRows<Item>(table).FirstOrDefault()));
        }

        // The points items among itemIds (comma separated; all points items where empty) with their points price: the price list
        // priceListId where given, else the points price lists of the LOB (and of the branch, where given, before the LOB-wide one).
        // Unless includeAll, only the items whose price is within points. Result null where none is found.
        public Task<SelectResponse<List<PointsItem>>> GetIsPointsItemsAsync(SelectRequest request, long lobId, decimal points, long branchId, bool includeAll, long organizationId, long priceListId, string itemIds)
        {
            var parameters = new List<Parameter>
            {
                new Parameter("@lobid", lobId),
                new Parameter("@branchid", branchId),
                new Parameter("@pricelistid", priceListId),
                new Parameter("@points", points)
            };
            var ids = (itemIds ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(x => long.TryParse(x, out var id) ? id : 0).Where(x => x != 0).Distinct().ToList();
            parameters.AddRange(ids.Select((id, i) => new Parameter("@itemid" + i, id)));
            var sql = "SELECT i.itemid, pi.unitprice FROM bizgazetransact_items i " +
                "INNER JOIN bizgazetransact_pricelistitems pi ON pi.itemid = i.itemid " +
                "INNER JOIN bizgazetransact_pricelists pl ON pl.pricelistid = pi.pricelistid " +
                "WHERE i.ispointsitem = 1 AND (" +
                "(@pricelistid <> 0 AND pl.pricelistid = @pricelistid) OR " +
                "(@pricelistid = 0 AND pl.ispointspricelist = 1 AND pl.lobid = @lobid AND (pl.branchid = @branchid OR coalesce(pl.branchid, 0) = 0)))" +
                (ids.Count > 0 ? " AND i.itemid IN (" + string.Join(", ", ids.Select((id, i) => "@itemid" + i)) + ")" : "") +
                (includeAll ? "" : " AND pi.unitprice <= @points") +
                " ORDER BY i.itemid, CASE WHEN pl.branchid = @branchid THEN 0 ELSE 1 END, pl.pricelistid";
            var items = UnibaseData.MapRows<PointsItem>(UnibaseData.Query(GetConnection(request), sql, parameters))
                .GroupBy(x => x.ItemId).Select(g => g.First()).ToList();
            return Task.FromResult(SelectResponse<List<PointsItem>>.CreateSuccessResponse(null, items.Count > 0 ? items : null));
        }
    }
}
