/*
 * Describes a competitor attached to an opportunity and the query that loads it. GetQuery reads
 * bizgazetransact_opportunitycompetitors, keeps only rows whose opportunity exists, and adds the
 * competitor's contact name. __TableName instead returns an order-competitor view name. Results
 * sort by competitorid ascending unless the caller asks otherwise.
 */
using Unibase.Platform.Data;
using Unibase.Data.Contracts;
using Unibase.Data.Expressions;
using Unibase.Data.Sql;
using Unibase.Data.Sorting;
using Bizgaze.Transact.Orders.Enums;
using Bizgaze.Transact.Orders.Infos;
using Bizgaze.Platform;
using Bizgaze.Transact.Opportunities.Infos;

namespace Dramedex.Infos
{
    public class Competitor : BaseInfo, IInfo
    {
        public enum Property
        {
            OrderCompetitorId,
            CompetitorId,
            OpportunityId,
            IsAwarded,
            Notes,
            UnitPrice,
            Quantity,
            IsOpportunity
        }
        public long OrderCompetitorId { get; set; }
        public long CompetitorId { get; set; }
        public string CompetitorName { get; set; }
        public long OrderId { get; set; }
        public bool IsAwarded { get; set; }
        public string Notes { get; set; }
        public double UnitPrice { get; set; }
        public double Quantity { get; set; }
        public string Website { get; set; }
        public string Strengths { get; set; }
        public string Weaknesses { get; set; }
        public string Reason { get; set; }
        public long OpportunityReasonId { get; set; }
        public string DeliveryMethodName { get; set; }
        public bool IsOpportunity { get; set; }
        public string Description { get; set; }

        #region IInfo Members

        /// <summary>
        /// Returns a view name that differs from the base table GetQuery builds its Select on.
        /// </summary>
        public string __TableName
        {
            get { return "vw_BizgazeTransact_OrderCompetitorInfo"; }
        }

        /// <summary>
        /// Sorts ascending by competitor id, so rows that share a competitor come out next to each
        /// other.
        /// </summary>
        public SortList GetDefaultSort()
        {
            SortList sl = new SortList();
            sl.Add(new Sort("competitorid", Unibase.Data.Enums.SortOrder.Asc));
            return sl;

        }

        public override Select GetQuery()
        {

            // opportunitycompetitorid appears twice: once under its own name and once aliased to
            // OrderCompetitorId, which gives it the property name this class uses. CompetitorName
            // comes from the contact's ContactName.
            string[] columns = new string[]{
                        "opc.competitorid",

                        "opc.opportunitycompetitorid",
                        "opc.opportunityid",
                         "opc.opportunityreasonid",
                        "opc.opportunitycompetitorid AS OrderCompetitorId",
                        "cn.ContactName AS CompetitorName"
                };

            // The inner join drops competitor rows whose opportunityid has no opportunity. Both
            // left joins keep a row even when no contact or delivery method matches, in which case
            // CompetitorName is null. The delivery method join matches on OpportunityReasonId.
            return new Select("bizgazetransact_opportunitycompetitors opc")
                      .Columns(columns)
                 .InnerJoin("bizgazetransact_opportunities op", Exp.EqColumns("op.opportunityid", "opc.opportunityid"))
                 .LeftOuterJoin("bizgazecrm_contacts cn", Exp.EqColumns("cn.contactid", "opc.CompetitorId"))
                           .LeftOuterJoin("bizgazetransact_DeliveryMethod dm", Exp.EqColumns("dm.DeliveryMethodId", "opc.OpportunityReasonId"));

        }

    }
}
#endregion
