// Stand-in for the Bizgaze/Unibase platform: the stage descriptions and schedule names of mobile enrolment.
namespace Bizgaze.CRM.Constants
{
    public static partial class MobileConstants
    {
        public const string StageDescription_SchedulePOD = "Proof of delivery scheduled";
        public const string StageDescription_SchedulePODWFollowUp = "Proof of delivery scheduled with a follow up";
        public const string StageSchedulePOD = "SchedulePOD";
    }
}
