// Stand-in for the Bizgaze/Unibase platform: the request for the next series of an app.
using System;

namespace Unibase.Platform.Series.Requests
{
    public partial class GenerateSeries
    {
        public long AppId { get; set; }
        public Guid AppToken { get; set; }
        public long? InstalledForPartnerId { get; set; }
        public long? InstalledForUserId { get; set; }
        public short SeriesCategory { get; set; }
        public long DearlerCategoryId { get; set; }
    }
}
