namespace Dramedex.Views
{
    // The L360 view of leads (a table with the columns its rows read).
    public static class Lead
    {
        public static class Views
        {
            /// <summary>
            /// The table name that leads are read from. Fields gives the names of its columns.
            /// </summary>
            public const string ivLead = "dramedex_leads";
        }

        public static class Fields
        {
            public const string LeadKey = "lead_key";
        }
    }

    public class LeadView
    {
        public long Lead_Key { get; set; }
        public long AppId { get; set; }
        public string LeadId { get; set; }
        public string LeadName { get; set; }
    }
}
