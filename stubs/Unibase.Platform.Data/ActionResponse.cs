// Stand-in for the Bizgaze/Unibase platform: the other names under which providers read an answer's status and result.
using Newtonsoft.Json;

namespace Unibase.Platform.Data
{
    public partial class ActionResponse
    {
        [JsonIgnore]
        public bool IsSuccess => Status == ResponseStatus.Success;

        [JsonIgnore]
        public bool Success => IsSuccess;

        [JsonIgnore]
        public bool IsSucceed
        {
            get => IsSuccess;
            set => Status = value ? ResponseStatus.Success : ResponseStatus.Error;
        }

        // The record an action answers with, beside its result.
        public object Record { get; set; }
    }

    public partial class ActionResponse<T>
    {
        [JsonIgnore]
        public T Entity => Result;

        [JsonIgnore]
        public T Model => Result;

        [JsonIgnore]
        public T Data => Result;

        [JsonIgnore]
        public T JsonModel
        {
            get => Result;
            set => Result = value;
        }
    }
}
