// Stand-in for the Bizgaze/Unibase platform: runs an integration service; here the call, which would leave the program, is recorded.
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Unibase.Data;
using Unibase.Platform.Data;
using Unibase.Platform.Integrations.Requests;
using Unibase.Platform.Managers;

namespace Unibase.Platform.Integrations.Managers
{
    public partial interface IIntegratorManager : IManager
    {
        Task<ActionResponse> ExecuteRequestByServiceCodeAsync(ActionRequest request, string serviceCode, ExecuteService service);
    }

    public partial class IntegratorManager : BaseManager, IIntegratorManager
    {
        // Records the service code and the payload (the array payload where one is given) in the request's database.
        public Task<ActionResponse> ExecuteRequestByServiceCodeAsync(ActionRequest request, string serviceCode, ExecuteService service)
        {
            object payload = service?.ArrayPayLoad != null ? service.ArrayPayLoad : service?.PayLoad;
            UnibaseData.Execute(GetConnection(request),
                "INSERT INTO unibase_integrationrequests (servicecode, payload) VALUES (@servicecode, @payload)",
                new List<Parameter>
                {
                    new Parameter("@servicecode", serviceCode),
                    new Parameter("@payload", JsonConvert.SerializeObject(payload))
                });
            return Task.FromResult(ActionResponse.CreateSuccessResponse("Request Executed Successfully"));
        }
    }
}
