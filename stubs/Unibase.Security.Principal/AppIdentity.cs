// Stand-in for the Bizgaze/Unibase platform: the identity a request runs under.
using System.Collections.Generic;

namespace Unibase.Security.Principal
{
    public partial class AppIdentity
    {
        public long TenantId { get; set; }
        public long UserId { get; set; }
        public string Name { get; set; }
        public long SourceId { get; set; }
        public bool IsSecondary { get; set; }
        public Dictionary<string, string> Settings { get; set; } = new Dictionary<string, string>();

        public UserSetting GetSetting(string name) =>
            new UserSetting { SettingValue = Settings.TryGetValue(name, out var value) ? value : null };
    }

    public class UserSetting
    {
        public string SettingValue { get; set; }
    }
}
