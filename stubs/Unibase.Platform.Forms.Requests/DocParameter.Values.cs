// Stand-in for the Bizgaze/Unibase platform: a doc parameter as post providers fill it (its values by name, and the statement that saves it).
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace Unibase.Platform.Forms.Requests
{
    public partial class DocParameter
    {
        // The parameters by name; nested objects read as dictionaries, so that they can be indexed (as providers do).
        public IDictionary<string, dynamic> RequestObject
        {
            get
            {
                IDictionary<string, object> values = Parameters;
                foreach (var key in values.Keys.ToList())
                {
                    if (values[key] is ExpandoObject nested)
                        values[key] = ToDictionary(nested);
                }
                return values;
            }
            set
            {
                Parameters = value ?? new ExpandoObject();
            }
        }

        // The statement that saves the document.
        public string StatementId { get; set; }

        public DocParameter SetStatementId(string statementId)
        {
            StatementId = statementId;
            return this;
        }

        private static Dictionary<string, object> ToDictionary(IDictionary<string, object> values) =>
            values.ToDictionary(x => x.Key, x => x.Value is ExpandoObject nested ? ToDictionary(nested) : x.Value);
    }
}
