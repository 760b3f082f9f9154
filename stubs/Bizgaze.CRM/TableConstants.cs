// Stand-in for the Bizgaze/Unibase platform: the CRM's table rules.
using Unibase.Platform.Services;

namespace Bizgaze.CRM
{
    public static partial class TableConstants
    {
        // The kind of extension a new sale's schedule gets ("V", "T" or another), as the current identity's setting
        // "extensioncheckfornewsale" names it; null where it is not set.
        public static string ExtensionCheckForNewSale(string stageSchedule, string tableName, string enrolledBy) =>
            MakeService.Current?.GetSetting("extensioncheckfornewsale").SettingValue;
    }
}
