/*
 * Holds the lowercase column names of a lead's information row as constants, nested in the partial
 * LeadInformation class. Code that reads or writes these columns by name then shares one spelling
 * of each.
 */
namespace Dramedex.Infos
{
    public partial class LeadInformation
    {
        // The columns of a lead's information row as the lead's instant applications read it.
        public static class Fields
        {
            public const string LeadStatus = "leadstatus";
            public const string ReassignCount = "reassigncount";
            /// <summary>
            /// The assignment columns come in pairs: an id for each role (agent, TSM, merchandiser,
            /// RSM, SRSM, TL) and the matching name column further down.
            /// </summary>
            public const string AssignedAgentId = "assignedagentid";
            public const string AssignedTSMId = "assignedtsmid";
            public const string AssignedMerchandiserId = "assignedmerchandiserid";
            public const string AssignedRSMId = "assignedrsmid";
            public const string AssignedSRSMId = "assignedsrsmid";
            public const string AssignedTLId = "assignedtlid";
            public const string LocationStatus = "locationstatus";
            public const string ServiceableStatus = "serviceablestatus";
            public const string SaleStatus = "salestatus";
            public const string LSAID = "lsaid";
            /// <summary>
            /// Name counterparts of the assigned ids above, one for each of the same six roles.
            /// </summary>
            public const string AssignedAgentName = "assignedagentname";
            public const string AssignedTSMName = "assignedtsmname";
            public const string AssignedMerchandiserName = "assignedmerchandisername";
            public const string AssignedRSMName = "assignedrsmname";
            public const string AssignedSRSMName = "assignedsrsmname";
            public const string AssignedTLName = "assignedtlname";
            public const string RequestType = "requesttype";
            public const string ARPUPlanId = "arpuplanid";
            public const string ARPU = "arpu";
            public const string Discount = "discount";
            /// <summary>
            /// DeactivationInfo and Meta are plain column names here; nothing in this class gives
            /// their content a shape.
            /// </summary>
            public const string DeactivationInfo = "deactivationinfo";
            public const string Meta = "meta";
        }
    }
}
