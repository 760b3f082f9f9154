/*
 * Carries one volume setting for a target configuration: an employee tag, quarter and year as
 * strings, a customer tag, item data and two flags, while Validate accepts any content.
 */
using Unibase.Platform.Data;

namespace Dramedex.Requests
{
    public class DSRVolumeSettingRequest : BaseRequest, IRequest
    {
        public long DSRVolumeSettingId { get; set; }
        public long DsrTargetConfigId { get; set; }
        public long EmploayeeTagid { get; set; }
        public string Quarter { get; set; }
        public string Year { get; set; }
        public string CustomerTag { get; set; }
        /// <summary>
        /// ItemIds is free text beside the single ItemId, and nothing here keeps the two
        /// consistent.
        /// </summary>
        public string ItemIds { get; set; }
        public long ItemId { get; set; }
        public bool IsIncluded { get; set; }
        public bool IsRequired { get; set; }


        public ActionResponse Validate(ActionRequest request)
        {
            return ActionResponse.CreateSuccessResponse("Success");
        }
    }
}
