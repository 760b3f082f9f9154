using System.Collections.Generic;
using Newtonsoft.Json;
using Unibase.Platform.Objects;

namespace Dramedex.Views
{
    // The L360 views of opportunities (tables with the columns their rows read).
    public static class Opportunity
    {
        public static class Views
        {
            public const string ivOpportunityL360Info = "dramedex_opportunityl360info";
            public const string ivOpportunityDetail = "dramedex_opportunitydetails";
        }

        public static class Fields
        {
            public const string AppId = "appid";
            public const string ObjectKey = "objectkey";
        }
    }

    // An opportunity as the L360 view shows it: its keys, form, step and EMI items (JSON).
    public class OpportunityL360View
    {
        /// <summary>
        /// Stays null until EMIDetails is first read. After that, setting EmiItems no longer
        /// changes EMIDetails.
        /// </summary>
        private EmiDetails _emiDetails;

        public long OpportunityId { get; set; }
        public string OpportunityNo { get; set; }
        public long ObjectKey { get; set; }
        public long AppId { get; set; }
        public long LeadObjectKey { get; set; }
        public long DetailObjectKey { get; set; }
        public long FormAppKey { get; set; }
        public long FormKey { get; set; }
        public long FormPublishKey { get; set; }
        public long Step { get; set; }

        /// <summary>
        /// Leaves the raw JSON out of serialized output. EMIDetails, which is not ignored, carries
        /// the parsed items instead, and reading it during serialization parses them.
        /// </summary>
        [JsonIgnore]
        public string EmiItems { get; set; }

        /// <summary>
        /// Built anew from ObjectKey on each read, so nothing done to the returned object is kept
        /// here.
        /// </summary>
        [JsonIgnore]
        public ObjectState ObjectState => new ObjectState(ObjectKey);

        [JsonIgnore]
        public ObjectKeyInfo LeadKey => new ObjectKeyInfo(LeadObjectKey);

        [JsonIgnore]
        public ObjectKeyInfo OpportunityDetailsKey => new ObjectKeyInfo(DetailObjectKey);

        // The EMI items, read once from their JSON, so that changes to them are kept.
        public EmiDetails EMIDetails => _emiDetails ??= new EmiDetails
        {
            EmiItems = JsonConvert.DeserializeObject<List<EmiItem>>(string.IsNullOrWhiteSpace(EmiItems) ? "[]" : EmiItems)
        };
    }

    public class EmiDetails
    {
        /// <summary>
        /// Starts empty, so a new EmiDetails always has a list to add to.
        /// </summary>
        public List<EmiItem> EmiItems { get; set; } = new List<EmiItem>();
    }

    public class EmiItem
    {
        public int EmiNo { get; set; }
        public string DueDate { get; set; }
        public double Amount { get; set; }
        public string Status { get; set; }
    }

    // The details of an opportunity: order type, security deposit clause, the transit actions evaluated (JSON list) and its item.
    public class OpportunityDetailView
    {
        public long ObjectKey { get; set; }
        public long OpportunityId { get; set; }
        public long AppId { get; set; }
        public string OrderType { get; set; }
        public double SecurityDepositClause { get; set; }
        public string EvaluateTransitActions { get; set; }
        public long ItemModelBrandKey { get; set; }

        /// <summary>
        /// Built anew from ItemModelBrandKey on each read and kept out of serialized output.
        /// </summary>
        [JsonIgnore]
        public ObjectState ItemModelBrand => new ObjectState(ItemModelBrandKey);
    }
}
