// Stand-in for the Bizgaze/Unibase platform: what providers put in a form action's answer (actions taken, content, message, record).
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using Newtonsoft.Json;

namespace Unibase.Platform.Forms.Providers
{
    [JsonObject(MemberSerialization.OptOut)]
    public partial class FormActionResponse : IEnumerable<ActionInfo>
    {
        // The actions the form action took, in order.
        public List<ActionInfo> Actions { get; set; } = new List<ActionInfo>();

        // Named result tables of the action.
        public Dictionary<string, DataTable> SpecialFields { get; set; } = new Dictionary<string, DataTable>();

        // Form data the action leaves to be posted.
        public List<ExpandoObject> PostedDatas { get; set; } = new List<ExpandoObject>();

        public string Message { get; set; }

        // The record the action answers with: the providers' name of the answer's object.
        [JsonIgnore]
        public object Record
        {
            get => Obj;
            set => Obj = ToObject(value);
        }

        // The content of the form the action answers with: the providers' name of the answer's object.
        [JsonIgnore]
        public object Content
        {
            get => Obj;
            set => Obj = ToObject(value);
        }

        public IDictionary<string, object> Enrichers { get; set; }

        public void Add(ActionInfo info) => Actions.Add(info);

        // The value as an object of named values (an object that is none is read through its JSON).
        private static ExpandoObject ToObject(object value) => value switch
        {
            null => null,
            ExpandoObject expando => expando,
            _ => JsonConvert.DeserializeObject<ExpandoObject>(JsonConvert.SerializeObject(value))
        };

        public IEnumerator<ActionInfo> GetEnumerator() => Actions.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    // One action that a form action took: the controller and action that did it, the row and key it made, its message.
    public partial class ActionInfo
    {
        public long Id { get; set; }
        public string ActionName { get; set; }
        public object ActionPrimaryKey { get; set; }
        public string Message { get; set; }
        public string ApiController { get; set; }
        public string ApiControllerAction { get; set; }
        public object RowId { get; set; }

        // The same action under another name.
        public ActionInfo MakeInfo(string actionName) => new ActionInfo
        {
            Id = Id,
            ActionName = actionName,
            ActionPrimaryKey = ActionPrimaryKey,
            Message = Message,
            ApiController = ApiController,
            ApiControllerAction = ApiControllerAction,
            RowId = RowId
        };
    }

    // One key of the record a form action runs on: the key column and its value.
    public partial class FormKey
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
