// Stand-in for the Bizgaze/Unibase platform: the rows of an item view that a select request names, each as a bag of its values.
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Threading.Tasks;
using Bizgaze.Transact.Inventory.Infos;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;

namespace Bizgaze.Transact.Inventory.Managers
{
    public partial interface IItemManager : IManager
    {
        Task<ActionResponse<List<ItemProperties>>> GetAsync(SelectRequest request);
    }

    public partial class ItemManager : BaseManager, IItemManager
    {
        // The rows the request selects; an error where there are none.
        public async Task<ActionResponse<List<ItemProperties>>> GetAsync(SelectRequest request)
        {
            var rows = await request.ExecuteTableAsync();
            var items = new List<ItemProperties>();
            foreach (DataRow row in rows.Rows)
            {
                IDictionary<string, object> bag = new ExpandoObject();
                foreach (DataColumn column in rows.Columns)
                    bag[column.ColumnName] = row[column] == System.DBNull.Value ? null : row[column];
                items.Add(new ItemProperties { PropertyBag = (ExpandoObject)bag });
            }
            return items.Count == 0
                ? ActionResponse<List<ItemProperties>>.CreateErrorResponse("404", "No items found")
                : ActionResponse<List<ItemProperties>>.CreateSuccessResponse("Success", items);
        }
    }
}
