// Stand-in for the Bizgaze/Unibase platform: an item row as a bag of its values by column name.
using System.Dynamic;

namespace Bizgaze.Transact.Inventory.Infos
{
    public partial class ItemProperties
    {
        public ExpandoObject PropertyBag { get; set; }
    }
}
