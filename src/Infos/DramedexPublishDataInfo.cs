namespace Dramedex.Infos
{
    // The states the publish data of a lead goes through.
    public static class DramedexPublishDataInfo
    {
        // The lead information, as the users of the publish data name it (with its Fields).
        public class LeadInformation : Dramedex.Infos.LeadInformation
        {
        }

        // The user an app is installed for; null: installed for every user.
        public static long? InstalledForUserId = null;

        // The kind of a new sale: a warm sale, a replacement or a demo.
        public enum warmsale
        {
            /// <summary>
            /// Numbering starts at 1, so an unset value of 0 matches no kind.
            /// </summary>
            Warmsale = 1,
            Replacement = 2,
            Demo = 3
        }

        public enum OtpTypeVerificationStatus
        {
            /// <summary>
            /// Pending is 0, the enum's default, so an unset status reads as Pending.
            /// </summary>
            Pending = 0,
            Success = 1,
            Failed = 2
        }

        public enum AadharVerificationStatus
        {
            Pending = 0,
            Success = 1,
            Failed = 2
        }

        // The status of a stage schedule (numbers, as they are written into schedule conditions).
        public static class WorkflowScheduleStatus
        {
            /// <summary>
            /// Constants, not an enum, so they can be written into conditions as plain numbers. No
            /// status is 0.
            /// </summary>
            public const int Pending = 1;
            public const int Completed = 2;
            public const int Hold = 3;
        }
    }
}
