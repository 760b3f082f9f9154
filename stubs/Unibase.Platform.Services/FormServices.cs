// Stand-in for the Bizgaze/Unibase platform: the form managers providers reach through MakeService.FormManager.
using Unibase.Dependency;
using Unibase.Platform.Forms.Managers;

namespace Unibase.Platform.Services
{
    public partial class FormServices
    {
        public IDocTypeManager DocTypeManager() => DependencyConfig.Resolve<IDocTypeManager>();
    }
}
