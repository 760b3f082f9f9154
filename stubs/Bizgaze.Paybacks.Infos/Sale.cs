// Stand-in for the Bizgaze/Unibase platform: the sale of the paybacks module, by its table.
using Unibase.Platform.Data;

namespace Bizgaze.Paybacks.Infos
{
    public partial class Sale
    {
        public static EntitySchema Schema => new EntitySchema("bizgazepaybacks_sales");
    }
}
