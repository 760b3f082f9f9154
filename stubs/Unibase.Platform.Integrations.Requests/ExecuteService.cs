// Stand-in for the Bizgaze/Unibase platform: the payload handed to an integration service.
using System.Collections.Generic;
using System.Dynamic;

namespace Unibase.Platform.Integrations.Requests
{
    public partial class ExecuteService
    {
        public ExpandoObject PayLoad { get; set; }
        public List<ExpandoObject> ArrayPayLoad { get; set; }
    }
}
