// Stand-in for the Bizgaze/Unibase platform: one document (table) of a posted form.
using System.Collections.Generic;
using System.Dynamic;

namespace Unibase.Platform.Forms.Requests
{
    public partial class DocParameter
    {
        public string DocType { get; set; }
        public string PrimaryKeyColumn { get; set; }
        public string Pk_DatatypeUniqueKey { get; set; }
        public IDictionary<string, object> Parameters { get; set; } = new ExpandoObject();
    }
}
