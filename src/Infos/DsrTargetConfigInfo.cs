/*
 * Describes a DSR target configuration read from the bizgazemobil_dsrtargetconfiguration table: a
 * name, formula, month count, base and target year, target quarter, date range and a base program
 * period. GetQuery names its columns one by one. The default sort lists the newest configurations
 * first.
 */
using System;
using Unibase.Data.Sql;
using Unibase.Data.Sorting;
using Unibase.Platform.Data;

namespace Dramedex.Infos
{
public class DsrTargetConfigInfo : BaseInfo, IInfo
    {
         
		public DateTime ToDate { get; set; }
		public DateTime FromDate { get; set; }
				public string DsrTargetName { get; set; }
				public string Formula { get; set; }
		public int NoofMonths { get; set; }
		public int BaseYear { get; set; }
		public int TargetYear { get; set; }
		public long DsrTargetConfigId { get; set; }
		/// <summary>
		/// Filled from a coalesced column, so a null in the table arrives here as 0 rather than
		/// failing to fit a non-nullable long.
		/// </summary>
		public long BaseProgramPeriodId { get; set; }
		public int TargetQuarter { get; set; }

        public enum Property
        {
            DsrTargetConfigId,
        }

        

        

        #region IInfo Members

        public string __TableName
        {
            get { return "bizgazemobil_dsrtargetconfiguration"; }
        }

        public SortList GetDefaultSort()
        {
            SortList sl = new SortList();
			// Descending createddate puts the most recently created configuration first.
			sl.Add(new Sort("createddate", Unibase.Data.Enums.SortOrder.Desc));
            return sl;
        }

		public override Select GetQuery()
		{

		    // The list also takes columns such as seriesid, statusid and ismanualsecdata that have
		    // no property on this class. The last entry turns a null baseprogramperiodid into 0
		    // and keeps the column name through the alias.
		    string[] columns = new string[]
		   {
		        "dsrtargetconfigid",
                "seriesid",
                "name",
                "description",
                "code",
                "createdby",
                "tenantid",
                "versionguid",
                "statusid",
                "createddate",
                "lastupdateddate",
                "lastupdatedby",
                "installedappid",
                "targetquarter",
                "targetyear",
                "baseyear",
                "formula",
                "noofmonths",
                "dsrtargetname",
                "ismanualsecdata",
                "fromdate",
                "todate",
                "coalesce(baseprogramperiodid,0) as baseprogramperiodid"

           };
		    // Unlike the view-based infos, this passes the table name to the Select constructor
		    // together with an explicit column list.
		    return new Select(__TableName).Columns(columns);
		}
        #endregion
    }
}
