/*
 * Holds one row of the vw_bizgaze_dramedex_syntheticvolume view: an invoice item line with
 * distributor, salesperson, location, account and product classification. GetQuery selects every
 * view column, and rows sort by JournalDate ascending. The fields nearly match DSROverallVolume,
 * but this class adds ReturnedQty and has no InvoiceDate, Quarter_1 or OrganizationId-based name
 * fields.
 */
using System;
using Unibase.Data.Sql;
using Unibase.Data.Sorting;
using Unibase.Platform.Data;

namespace Dramedex.Infos
{
/// <summary>
/// The class name is all lowercase, so references must use syntheticvolume exactly.
/// </summary>
public class syntheticvolume : BaseInfo, IInfo
    {
         
		public long InvoiceId { get; set; }
		public long OrganizationId { get; set; }
				public string DistributorName { get; set; }
				public string Month { get; set; }
				public string DsrName { get; set; }
				public string BranchName { get; set; }
				public string CityName { get; set; }
				public string DistrictName { get; set; }
				public string StateName { get; set; }
				public string AccountName { get; set; }
				public string Segment { get; set; }
				public string Sku { get; set; }
		public decimal PackSize { get; set; }
				public string ItemName { get; set; }
		public decimal NoofPacksSold { get; set; }
		public decimal Quantity { get; set; }
		/// <summary>
		/// Returned quantity is kept apart from Quantity, and nothing here nets the two.
		/// </summary>
		public decimal ReturnedQty { get; set; }
				public string InvoiceNo { get; set; }
		public DateTime JournalDate { get; set; }
				public string VersionguId { get; set; }
		public int InvoiceTypeId { get; set; }
		public int RefStatusId { get; set; }
		public long OwnerId { get; set; }
		public bool IsobInvoice { get; set; }
		public long ItemId { get; set; }
		public long SalesPersonId { get; set; }
				public string EmployeeType { get; set; }
		public long EmployeeTypeId { get; set; }
		/// <summary>
		/// A decimal quarter alongside an int Year.
		/// </summary>
		public decimal Quarter { get; set; }
		public int Year { get; set; }
				public string DtypeName { get; set; }
		public long DtypeId { get; set; }
				public string Region { get; set; }
				/// <summary>
				/// Spelled Globalcin, while DSROverallVolume spells it GlobalCin.
				/// </summary>
				public string Globalcin { get; set; }
				public string Synthetic_Indicator { get; set; }
				public string Product_Family { get; set; }
				public string Product_Group { get; set; }
				public string Brand_Architecture { get; set; }
				public string Product_Line { get; set; }

        public enum Property
        {
            InvoiceId,
        }

        

        

        #region IInfo Members

        public string __TableName
        {
            get { return "vw_bizgaze_dramedex_syntheticvolume"; }
        }

        public SortList GetDefaultSort()
        {
            SortList sl = new SortList();
			// Sorted by journal date, oldest first.
			sl.Add(new Sort("JournalDate", Unibase.Data.Enums.SortOrder.Asc));
            return sl;
        }

		public override Select GetQuery()
		{
			// The FROM clause takes the view name from __TableName.
			return new Select().From(__TableName).AllColumns();
		}
        #endregion
    }
}
