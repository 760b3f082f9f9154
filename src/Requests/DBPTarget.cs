/*
 * Holds one target row as a request: distributor, segment and parent tags with their ids, a plan
 * name, a target definition id, and twelve monthly decimal amounts from January to December.
 */
using Unibase.Platform.Data;

namespace Dramedex.Requests
{
    public class DBPTarget:BaseRequest,IRequest
    {
        public string DistributorName { get; set; }
        public string SegmentTag { get; set; }
        public string ParentTag { get; set; }
        public string TargetName { get; set; }
        public long DBPTargetId { get; set; }
        public long SegmentTagId { get; set; }
        public string PlanName { get; set; }
        /// <summary>
        /// Each month is its own decimal property rather than an entry in a collection, so any
        /// total or per-month lookup must name all twelve, and an unset month stays 0.
        /// </summary>
        public decimal January { get; set; }
        public decimal February { get; set; }
        public decimal March { get; set; }
        public decimal April { get; set; }
        public decimal May { get; set; }
        public decimal June { get; set; }
        public decimal July { get; set; }
        public decimal August { get; set; }
        public decimal September { get; set; }
        public decimal October { get; set; }
        public decimal November { get; set; }
        public decimal December { get; set; }
        public long TargetDefinitionId { get; set; }
        /// <summary>
        /// Ignores the request argument and returns a success response with the message "Success"
        /// for any content, including null names and all-zero months.
        /// </summary>
        public ActionResponse Validate(ActionRequest request)
        {
            return ActionResponse.CreateSuccessResponse("Success");
        }
    }
}
