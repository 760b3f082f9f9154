/*
 * Defines the Dramedex action keys as static UniqueKey fields. Each key is built from the same
 * four values in KeyParameters plus UniqueType.Action, so only the last constructor argument tells
 * the keys apart, and that argument always equals the field name. The fields are created once,
 * when Actions is first initialized, and KeyParameters is read during that step, so its values at
 * that moment are the ones baked into every key.
 */
using System;
using Unibase.Platform.Keys;
namespace Dramedex.Transact
{
    /// <summary>
    /// Supplies the company, module type, module and app that every key below shares. These fields
    /// are not readonly, but a change made after Actions is initialized does not reach keys already
    /// built, because each UniqueKey received the field values at construction rather than the
    /// fields.
    /// </summary>
    internal static class KeyParameters
    {
        public static string Company = "Bizgaze";
        public static Unibase.Platform.Keys.ModuleType ModuleType = ModuleType.Transact;
        /// <summary>
        /// Module and App hold the same string, yet the UniqueKey constructor takes them as
        /// separate arguments, so changing one leaves the other as it is.
        /// </summary>
        public static string Module = "Dramedex";
        public static string App = "Dramedex";
    }
    public  static partial class Actions
    {
        /// <summary>
        /// All 32 name strings here differ from one another, so no two keys share all six
        /// constructor arguments. A new entry needs an unused name, and each existing field repeats
        /// its string exactly.
        /// </summary>
        public static UniqueKey L360Opportunity = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "L360Opportunity");
        public static UniqueKey L360OpportunityPost = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "L360OpportunityPost");
        /// <summary>
        /// The string reads "L360OpportunityItmePost" exactly, and since the name is part of the
        /// key, respelling it yields a different key.
        /// </summary>
        public static UniqueKey L360OpportunityItmePost = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "L360OpportunityItmePost");
        public static UniqueKey LeadOpportunity = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "LeadOpportunity");
        public static UniqueKey DramedexOrder = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "DramedexOrder");
        public static UniqueKey DramedexOrderPost = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "DramedexOrderPost");
        public static UniqueKey DramedexMeetings = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "DramedexMeetings");
        public static UniqueKey MBCOfferLinking = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "MBCOfferLinking");
        public static UniqueKey AROnBoarding = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "AROnBoarding");
        public static UniqueKey AROnBoardingPointsAllocation = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "AROnBoardingPointsAllocation");
        public static UniqueKey MBCCsvDocuments = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "MBCCsvDocuments");
        public static UniqueKey MeetingsInvitePeople = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "MeetingsInvitePeople");
        public static UniqueKey MBCRenewal = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "MBCRenewal");
        /// <summary>
        /// L360_OrganizationPre, with an underscore, and L360Organizaton further down are separate
        /// keys built from different strings.
        /// </summary>
        public static UniqueKey L360_OrganizationPre = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "L360_OrganizationPre");

        /// <summary>
        /// Built like the others, so nothing in the key marks it as a provider beyond its name
        /// string.
        /// </summary>
        public static UniqueKey DBPTargetPercentagesActionProvider = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "DBPTargetPercentagesActionProvider");

        public static UniqueKey ClosedConverted = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "ClosedConverted");
        /// <summary>
        /// These two keys differ only in their name strings, and the order of the fields does not
        /// change any value, because each initializer reads only KeyParameters and fixed arguments.
        /// </summary>
        public static UniqueKey ManualDSRTargetPreActionProvider = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "ManualDSRTargetPreActionProvider");
        public static UniqueKey DSRQuantityPreActionProvider = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "DSRQuantityPreActionProvider");

        public static UniqueKey MBCLeadSave = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "MBCLeadSave");
        public static UniqueKey MBCStageChange = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "MBCStageChange");
        public static UniqueKey MBCSecondaryStageChange = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "MBCSecondaryStageChange");
        public static UniqueKey MBCSecondaryDocuments = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "MBCSecondaryDocuments");
        public static UniqueKey LeadRenewal = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "LeadRenewal");
        /// <summary>
        /// L360_PayLoad keeps the underscore and the capital L of its string, and both are part of
        /// the key name.
        /// </summary>
        public static UniqueKey L360_PayLoad = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "L360_PayLoad");
        public static UniqueKey EditMBCOfferLinking = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "EditMBCOfferLinking");
        public static UniqueKey EditMBCLead = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "EditMBCLead");
        public static UniqueKey L360Organizaton = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "L360Organizaton");
        public static UniqueKey CreateLeadSource = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "CreateLeadSource");
        public static UniqueKey CreateDramedexServ = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "CreateDramedexServ");
        /// <summary>
        /// The three L360_Cases keys share a prefix in their strings but are otherwise independent
        /// values, and nothing here groups them.
        /// </summary>
        public static UniqueKey L360_CasesPostActionProvider = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "L360_CasesPostActionProvider");
        public static UniqueKey L360_CasesStageChangeActionProvider = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "L360_CasesStageChangeActionProvider");
        /// <summary>
        /// A key added below follows the same six-argument pattern, with only the final string new.
        /// </summary>
        public static UniqueKey L360_CasesDocumentPostActionProvider = new UniqueKey(KeyParameters.Company, KeyParameters.ModuleType, KeyParameters.Module, KeyParameters.App, UniqueType.Action, "L360_CasesDocumentPostActionProvider");
    }
}
