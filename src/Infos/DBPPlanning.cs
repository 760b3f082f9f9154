/*
 * Maps one district-level target plan of bizgazetm_dbp_targetplannings, with an account count and
 * a quantity for each month of the year. GetQuery adds the state and district names through joins,
 * and GetDefaultSort orders plans by planid.
 */
using Unibase.Data.Expressions;
using Unibase.Data.Sorting;
using Unibase.Data.Sql;
using Unibase.Platform.Data;

namespace Dramedex.Infos
{
    public class DBPPlanning : BaseInfo, IInfo
    {
        /// <summary>
        /// GetQuery writes this table name out itself, with the alias p, instead of reading this
        /// property.
        /// </summary>
        public string __TableName => "bizgazetm_dbp_targetplannings";
        public long PlanId { get; set; }
        public long StateId { get; set; }
        /// <summary>
        /// StateName and DistrictName come from the joined state and district tables in GetQuery,
        /// not from the plan table.
        /// </summary>
        public string StateName { get; set; }
        public long DistrictId { get; set; }
        public string DistrictName { get; set; }
        public long ProductlineId { get; set; }
        public string ProductlineTagName { get; set; }
        public long SegmentTagId { get; set; }
        public string SegmentTagName { get; set; }
        public string PlanName { get; set; }
        /// <summary>
        /// The twelve monthly account counts are whole numbers, while the twelve monthly quantities
        /// below are decimals.
        /// </summary>
        public long JanuaryAccounts { get; set; }
        public long FebruaryAccounts { get; set; }
        public long MarchAccounts { get; set; }
        public long AprilAccounts { get; set; }
        public long MayAccounts { get; set; }
        public long JuneAccounts { get; set; }
        public long JulyAccounts { get; set; }
        public long AugustAccounts { get; set; }
        public long SeptemberAccounts { get; set; }
        public long OctoberAccounts { get; set; }
        public long NovemberAccounts { get; set; }
        public long DecemberAccounts { get; set; }
        public decimal JanuaryQty { get; set; }
        public decimal FebruaryQty { get; set; }
        public decimal MarchQty { get; set; }
        public decimal AprilQty { get; set; }
        public decimal MayQty { get; set; }
        public decimal JuneQty { get; set; }
        public decimal JulyQty { get; set; }
        public decimal AugustQty { get; set; }
        public decimal SeptemberQty { get; set; }
        public decimal OctoberQty { get; set; }
        public decimal NovemberQty { get; set; }
        public decimal DecemberQty { get; set; }
        /// <summary>
        /// TotalQty is a column of its own, read as stored; nothing shown here adds it up from the
        /// twelve monthly quantities.
        /// </summary>
        public decimal TotalQty { get; set; }
        public long TargetDefinitionId { get; set; }
        public bool IsApproval { get; set; }
        public enum Property
        {
            PlanId,
            TargetDefinitionId,
            SegmentTagId
        }

        public SortList GetDefaultSort()
        {
            var sort = new SortList();
            sort.Add(new Sort("planid"));
            return sort;
        }

        public override Select GetQuery()
        {
            // "p.*" keeps every plan column. The left outer joins keep a plan whose state id or
            // district id has no matching row, and its StateName or DistrictName is then null.
            // Both joins match on id alone.
            return new Select("bizgazetm_dbp_targetplannings p")
                .Columns("p.*", "s.statename", "d.districtname")
                .LeftOuterJoin("bizgazecrm_states s", Exp.EqColumns("s.stateid", "p.stateid"))
                .LeftOuterJoin("bizgazecrm_districts d", Exp.EqColumns("d.districtid", "p.districtid"));
        }
    }
}
