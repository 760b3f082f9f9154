// Stand-in for the Bizgaze/Unibase platform: a points item with its price, in points, from a points price list.
namespace Bizgaze.Transact.Inventory.Infos
{
    public partial class PointsItem
    {
        public long ItemId { get; set; }
        public decimal UnitPrice { get; set; }
    }
}
