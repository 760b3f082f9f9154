// Stand-in for the Bizgaze/Unibase platform: an item as read from bizgazetransact_items.
namespace Bizgaze.Transact.Inventory.Infos
{
    public partial class Item
    {
        public long ItemId { get; set; }
        public string ItemName { get; set; }
        public decimal PackCount { get; set; }
        public decimal PackSize { get; set; }
        public long PriceListId { get; set; }
        public long LobId { get; set; }
    }
}
