// Stand-in for the Bizgaze/Unibase platform: the base of managers.
using Unibase.Platform.Data;

namespace Unibase.Platform.Managers
{
    public interface IManager
    {
    }

    public abstract partial class BaseManager : BaseProvider
    {
    }
}
