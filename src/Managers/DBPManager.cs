using System.Collections.Generic;
using System.Threading.Tasks;
using Dramedex.Requests;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;

namespace Dramedex.Managers
{
    public partial class DBPManager : BaseManager, IDBPManager
    {
        public Task<ActionResponse<Infos.DBPPlanning>> SaveDBPPlanningsAsync(ActionRequest arequest, List<Requests.DBPPlanning> reqlist)
        {
            throw new System.NotImplementedException();
        }

        public Task<ActionResponse> SaveDBPTargetAsync(ActionRequest arequest, DBPTarget req)
        {
            throw new System.NotImplementedException();
        }

        public Task RefreshDBPplansAsync(ActionRequest arequest, long TargetDefinitionId)
        {
            throw new System.NotImplementedException();
        }
    }
}
