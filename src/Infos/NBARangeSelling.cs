/*
 * Holds one row of bizgazemobil_nbarangeselling: an invoice with its salesperson, distributor,
 * organization, location, segment and dates. GetQuery selects every column, and the default sort
 * lists rows by JournalDate ascending.
 */
using System;
using Unibase.Data.Sql;
using Unibase.Data.Sorting;
using Unibase.Platform.Data;

namespace Dramedex.Infos
{
public class NBARangeSelling : BaseInfo, IInfo
    {
         
		/// <summary>
		/// Spelled QwnerId, unlike the OwnerId used by the other infos.
		/// </summary>
		public long QwnerId { get; set; }
		public decimal Quantity { get; set; }
		public long SalespersonId { get; set; }
				public string VersionguId { get; set; }
				public string DsrName { get; set; }
		public long InvoiceId { get; set; }
				public string Region { get; set; }
				public string DistributorName { get; set; }
				public string OrganizationName { get; set; }
				public string BranchName { get; set; }
				public string CityName { get; set; }
				public string DistrictName { get; set; }
				public string StateName { get; set; }
				public string DtypeName { get; set; }
		public long OrganizationId { get; set; }
		public long DtypeId { get; set; }
		public long EmployeeTypeId { get; set; }
		/// <summary>
		/// A second date beside JournalDate; the sort uses only JournalDate.
		/// </summary>
		public DateTime DecidedDate { get; set; }
				public string Segment { get; set; }
				public string GlobalCin { get; set; }
		public DateTime JournalDate { get; set; }
		public int Year { get; set; }
		/// <summary>
		/// A string here, while the volume infos hold Quarter as a decimal.
		/// </summary>
		public string Quarter { get; set; }

        public enum Property
        {
            InvoiceId,
        }

        

        

        #region IInfo Members

        public string __TableName
        {
            get { return "bizgazemobil_nbarangeselling"; }
        }

        public SortList GetDefaultSort()
        {
            SortList sl = new SortList();
			// Ascending, so the oldest journal date comes first.
			sl.Add(new Sort("JournalDate", Unibase.Data.Enums.SortOrder.Asc));
            return sl;
        }

		public override Select GetQuery()
		{
			// Every column of the table named by __TableName is selected.
			return new Select().From(__TableName).AllColumns();
		}
        #endregion
    }
}
