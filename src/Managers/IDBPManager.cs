/*
 * Contract for saving DBP target plannings and targets and for refreshing the plans that belong to
 * a target definition.
 */
using Dramedex.Infos;
using Dramedex.Requests;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dramedex.Managers
{
	public interface IDBPManager: IManager
	{
        /// <summary>
        /// Both imported namespaces define DBPPlanning, so each use is qualified: the request list
        /// goes in and an info-typed response comes back.
        /// </summary>
        Task<ActionResponse<Infos.DBPPlanning>> SaveDBPPlanningsAsync(ActionRequest arequest, List<Requests.DBPPlanning> reqlist);
        Task<ActionResponse> SaveDBPTargetAsync(ActionRequest arequest, DBPTarget req);
        /// <summary>
        /// Returns a bare Task, so callers get no response object to check.
        /// </summary>
        Task RefreshDBPplansAsync(ActionRequest arequest, long TargetDefinitionId);
    }
}
