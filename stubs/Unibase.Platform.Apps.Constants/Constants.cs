// Stand-in for the Bizgaze/Unibase platform: constants of apps and workflows.
namespace Unibase.Platform.Apps.Constants
{
    public static partial class WorkflowConstants
    {
        public const string DaysAdd = "days";
    }

    public static partial class NumberConstants
    {
        public const int One = 1;
    }

    public enum WorkflowScheduleCategory
    {
        Mobile = 2
    }
}
