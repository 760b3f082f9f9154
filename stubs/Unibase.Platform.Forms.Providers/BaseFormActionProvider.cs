// Stand-in for the Bizgaze/Unibase platform: the helpers form action providers answer with and take their managers from.
using System.Collections.Generic;
using System.Linq;
using Unibase.Dependency;
using Unibase.Platform.Data;

namespace Unibase.Platform.Forms.Providers
{
    public abstract partial class BaseFormActionProvider
    {
        // The manager of the container, for the user's requests.
        public T GetManager<T>(object user) => DependencyConfig.Resolve<T>();

        // Hands on the failure of a call.
        public ActionResponse<T> PrepareExceptionResponse<T>(ActionResponse response) =>
            new ActionResponse<T> { Status = response.Status == ResponseStatus.Success ? ResponseStatus.Error : response.Status, Code = response.Code, Message = response.Message, Errors = response.Errors };

        // A failure with its message; the details (where to go next) are kept in the answer's errors.
        public ActionResponse<T> PrepareFailureResponse<T>(string message, params object[] details) =>
            new ActionResponse<T> { Status = ResponseStatus.Failed, Message = message, Errors = new List<string> { message }.Concat(details.Select(x => x?.ToString())).ToList() };

        public ActionResponse<T> PrepareResponse<T>(T model, string message = null) => ActionResponse<T>.CreateSuccessResponse(message, model);
    }
}
