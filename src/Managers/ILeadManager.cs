/*
 * Contract for fetching Dramedex lead information by lead id, by contact id or by a string lead
 * id, and for lead CSV and DMS volume data.
 */
using Dramedex.Infos;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;
using System.Threading.Tasks;

namespace Dramedex.Managers
{
	public partial interface ILeadManager : IManager
	{
		Task<SelectResponse<LeadInformation>> GetDramedexLeadByLeadIdAsync(SelectRequest srequest, long DramedexLeadId);
		Task<SelectResponse<LeadInformation>> GetDramedexLeadByContactIdAsync(SelectRequest srequest, long ContactId);
        /// <summary>
        /// Same signature as the method of the same name in IMbcMccMtcLeadsManager, and the next
        /// method matches there as well.
        /// </summary>
        Task<ActionResponse> CreateMbcLeadDetailCsvAsync(ActionRequest request, long LeadId, string versionguid);
		Task<System.Data.DataTable> GetDMSVolumeDataTableAsync(SelectRequest request, long contactid);
		/// <summary>
		/// Takes the lead id as a string, while GetDramedexLeadByLeadIdAsync takes a long.
		/// </summary>
		Task<SelectResponse<LeadInformation>> GetDramedexLeadAsync(SelectRequest srequest, string LeadId);
		 


	}
}
