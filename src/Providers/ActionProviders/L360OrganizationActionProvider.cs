using Dramedex.Helpers;
using Unibase.Platform.Data;
using Unibase.Platform.Forms.Data;
using Unibase.Platform.Forms.Providers;
using Unibase.Platform.Objects;
using Unibase.Platform.Utils;

namespace Dramedex.Providers.ActionProviders
{
    public partial class L360OrganizationActionProvider : BaseFormActionProvider, IFormActionProvider
    {
    }
}
