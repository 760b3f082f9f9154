// Stand-in for the Bizgaze/Unibase platform: the application's messages (providers set some of them).
namespace Unibase.Platform.Membership.Constants
{
    public static partial class ApplicationMessages
    {
        public const string LoadSuccessMessage = "Loaded successfully";
        public static string NoRecords = "No records found";
        public static string DuplicateRow = "Duplicate row";
    }
}
