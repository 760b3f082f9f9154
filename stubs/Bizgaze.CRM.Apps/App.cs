// Stand-in for the Bizgaze/Unibase platform: the installed apps of the CRM that providers name.
namespace Bizgaze.CRM.Apps
{
    public static partial class App
    {
        // The installed app of publish events (its schedules are in stages_actschedule_4).
        public const long PublishEventApp = 4;
    }
}
