// Stand-in for the Bizgaze/Unibase platform: the unique key of an action or app.
namespace Unibase.Platform.Keys
{
    public enum ModuleType
    {
        Transact
    }

    public enum UniqueType
    {
        Action
    }

    public partial class UniqueKey
    {
        public UniqueKey(string company, ModuleType moduleType, string module, string app, UniqueType uniqueType, string name)
        {
        }
    }
}
