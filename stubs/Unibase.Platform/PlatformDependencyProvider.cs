// Stand-in for the Bizgaze/Unibase platform: registers each stand-in manager X under its interface IX, in one call.
using System.Linq;
using Unibase.Dependency;

namespace Unibase.Platform
{
    public class PlatformDependencyProvider : IDependencyProvider
    {
        public void BuildContainer(IUnibaseContainer container)
        {
            foreach (var type in typeof(PlatformDependencyProvider).Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition))
            {
                foreach (var contract in type.GetInterfaces().Where(i => i.Name == "I" + type.Name))
                    container.RegisterType(contract, type);
            }
        }
    }
}
