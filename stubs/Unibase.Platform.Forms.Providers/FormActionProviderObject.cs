// Stand-in for the Bizgaze/Unibase platform: the keys and enrichers of the record a form action runs on.
using System.Collections.Generic;

namespace Unibase.Platform.Forms.Providers
{
    public partial class FormActionProviderObject
    {
        // The keys of the record the action runs on.
        public List<FormKey> Key { get; set; } = new List<FormKey>();

        public IDictionary<string, object> Enrichers { get; set; } = new Dictionary<string, object>();
    }
}
