/*
 * Contract for reading one DSR target configuration by its id.
 */
using Unibase.Platform.Data;
using Unibase.Platform.Managers;
using System.Threading.Tasks;
using Dramedex.Infos;

namespace Dramedex.Managers
{
	public interface IMHPManager : IManager
	{
        /// <summary>
        /// Returns the DsrTargetConfigInfo that matches DsrTargetConfigId.
        /// </summary>
        Task<SelectResponse<DsrTargetConfigInfo>> GetDramedexDsrtargetConfigurationAsync(SelectRequest srequest, long DsrTargetConfigId);

    }
}
