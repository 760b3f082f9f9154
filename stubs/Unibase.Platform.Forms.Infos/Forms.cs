// Stand-in for the Bizgaze/Unibase platform: the types of a record's followers.
namespace Unibase.Platform.Forms.Infos
{
    public static class Forms
    {
        public static class FollowerTypes
        {
            public const string Leads = "Leads";
        }
    }
}
