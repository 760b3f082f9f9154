// Stand-in for the Bizgaze/Unibase platform: a form as providers read it (its schema, field names, script and the apps it is applied to),
// and the doc types and doc properties of a form (unibase_doctypes, unibase_docproperties).
using System.Collections.Generic;
using Newtonsoft.Json;
using Unibase.Platform.Data;

namespace Unibase.Platform.Forms.Infos
{
    public partial class Form
    {
        public static EntitySchema Schema => new EntitySchema("unibase_forms");

        // The script of the form's page.
        public string ScriptName { get; set; }

        // The apps the form is applied to: its installed app.
        [JsonIgnore]
        public List<FormAppliedApp> AppliedApps => new List<FormAppliedApp> { new FormAppliedApp { InstalledAppId = InstalledAppId } };

        public static partial class Fields
        {
            public const string FormId = "formid";
        }
    }

    public partial class FormAppliedApp
    {
        public long InstalledAppId { get; set; }
        public System.Guid InstalledAppToken { get; set; }
        public long AppId { get; set; }
        public long? InstalledForPartnerId { get; set; }
    }

    // A doc type of a form: a table whose rows the form posts.
    public partial class DocType
    {
        public long DocTypeId { get; set; }
        public string DocTypeName { get; set; }
        public long SchemaId { get; set; }
        public List<DocProperty> DocProperties { get; set; } = new List<DocProperty>();

        public static partial class Fields
        {
            public const string SchemaId = "schemaid";
            public const string DocTypeName = "doctypename";
        }
    }

    // A doc property: a column of a doc type.
    public partial class DocProperty
    {
        public long DocTypeId { get; set; }
        public string DocTypeName { get; set; }
        public string DocPropertyName { get; set; }
    }
}
