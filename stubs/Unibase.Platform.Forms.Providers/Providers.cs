// Stand-in for the Bizgaze/Unibase platform: the contracts of form and doc property action providers.
using System.Collections.Generic;
using System.Dynamic;
using System.Threading.Tasks;
using Unibase.Platform.Data;
using Unibase.Platform.Forms.Requests;

namespace Unibase.Platform.Forms.Providers
{
    public partial class FormActionProviderObject
    {
        public object IdValue { get; set; }
        public ExpandoObject RequestObject { get; set; }
        public List<DocParameter> DocParametersList { get; set; } = new List<DocParameter>();
        public long DefaultPKValue { get; set; }
    }

    public partial class FormActionResponse
    {
        public ExpandoObject Obj { get; set; }
        public object PkValue { get; set; }
    }

    public interface IFormActionProvider
    {
        string FormActionName { get; }
        int ActionType { get; }
        Task<ActionResponse<FormActionResponse>> ExecuteAsync(ActionRequest request, FormActionProviderObject providerObject);
    }

    public abstract partial class BaseFormActionProvider : BaseProvider
    {
    }

    public partial class DocPropertyActionObj
    {
        public string Versionguid { get; set; }
        public long OldId { get; set; }
        public long NewId { get; set; }
    }

    public interface IDocPropertyActionProvider
    {
        string FormActionName { get; }
        Task<ActionResponse> OnChangedAsync(ActionRequest request, DocPropertyActionObj obj);
    }

    public abstract partial class BaseDocPropertyActionProvider : BaseProvider
    {
    }
}
