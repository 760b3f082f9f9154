// Stand-in for the Bizgaze/Unibase platform: the answers of actions and selects.
using System.Collections.Generic;
using System.Linq;

namespace Unibase.Platform.Data
{
    public enum ResponseStatus
    {
        Success = 1,
        Error = 2,
        Failed = 3,
        AccessDenied = 4
    }

    public partial class ActionResponse
    {
        public ResponseStatus Status { get; set; }
        public string Code { get; set; }
        public string Message { get; set; }
        public List<string> Errors { get; set; }
        public object Result { get; set; }

        public static ActionResponse CreateSuccessResponse(string message, object result = null) =>
            new ActionResponse { Status = ResponseStatus.Success, Message = message, Result = result };

        public static ActionResponse CreateErrorResponse(string code, string message) =>
            new ActionResponse { Status = ResponseStatus.Error, Code = code, Message = message };
    }

    public partial class ActionResponse<T> : ActionResponse
    {
        public new T Result
        {
            get => base.Result is T value ? value : default;
            set => base.Result = value;
        }

        public static ActionResponse<T> CreateSuccessResponse(string message, T result) =>
            new ActionResponse<T> { Status = ResponseStatus.Success, Message = message, Result = result };

        public new static ActionResponse<T> CreateErrorResponse(string code, string message) =>
            new ActionResponse<T> { Status = ResponseStatus.Error, Code = code, Message = message };

        public static ActionResponse<T> CreateErrorResponse(string code, List<string> errors) =>
            new ActionResponse<T> { Status = ResponseStatus.Error, Code = code, Message = string.Join("\n", errors), Errors = errors };
    }

    public partial class SelectResponse : ActionResponse
    {
        public new static SelectResponse CreateSuccessResponse(string message, object result = null) =>
            new SelectResponse { Status = ResponseStatus.Success, Message = message, Result = result };
    }

    public partial class SelectResponse<T> : SelectResponse
    {
        public new T Result
        {
            get => base.Result is T value ? value : default;
            set => base.Result = value;
        }

        public List<T> Items { get; set; } = new List<T>();

        public T Item => Items.FirstOrDefault();

        public static SelectResponse<T> CreateSuccessResponse(string message, T result) =>
            new SelectResponse<T> { Status = ResponseStatus.Success, Message = message, Result = result };

        public new static SelectResponse<T> CreateErrorResponse(string code, string message) =>
            new SelectResponse<T> { Status = ResponseStatus.Error, Code = code, Message = message };

        public static SelectResponse<T> FromItems(List<T> items) =>
            new SelectResponse<T> { Status = ResponseStatus.Success, Items = items, Result = items.FirstOrDefault() };
    }
}
