// Stand-in for the Bizgaze/Unibase platform: the price list manager (resolved by the plug-in; none of its members is called).
using Unibase.Platform.Managers;

namespace Bizgaze.Transact.PriceLists.Managers
{
    public partial interface IPriceListManager : IManager
    {
    }

    public partial class PriceListManager : BaseManager, IPriceListManager
    {
    }
}
