/*
 * Holds one row of bizgazemobil_invoiceandorderadoption: invoice counts for each salesperson,
 * split by device type, next to customer totals and quantities. GetQuery selects every column, and
 * the default sort lists rows by JournalDate ascending.
 */
using System;
using Unibase.Data.Sql;
using Unibase.Data.Sorting;
using Unibase.Platform.Data;

namespace Dramedex.Infos
{
public class InvoiceAndOrderAdoption : BaseInfo, IInfo
    {
         
		public long SalespersonId { get; set; }
		public long OwnerId { get; set; }
		public long DeviceId { get; set; }
		public long OrganizationId { get; set; }
		public string VersionguId { get; set; }
		public int Year { get; set; }
		public string Quarter_1 { get; set; }
		public DateTime JournalDate { get; set; }
				public string InvoiceNo { get; set; }
		public long DtypeId { get; set; }
				public string DtypeName { get; set; }
		public long EmployeeTypeId { get; set; }
				public string EmployeeType { get; set; }
				public string DeviceTypeName { get; set; }
				public string DsrName { get; set; }
				public string DistributorName { get; set; }
				public string Region { get; set; }
		/// <summary>
		/// The total and the three device counts are long values.
		/// </summary>
		public long TotalInvCount { get; set; }
		public long MobileAppInvCount { get; set; }
		public long MobileBrowserInvCount { get; set; }
		public long DesktopInvCount { get; set; }
				/// <summary>
				/// The other-device count and both customer totals are strings, so callers that do
				/// arithmetic must convert them first.
				/// </summary>
				public string OtherDeviceInvCount { get; set; }
				public string TotalCutomers { get; set; }
				public string GeoTaggedCutomers { get; set; }
		public decimal Quantity { get; set; }
		public decimal ReturnedQty { get; set; }

        /// <summary>
        /// The lowercase member name salespersonid differs from the SalespersonId property.
        /// </summary>
        public enum Property
        {
            salespersonid,
        }

        

        

        #region IInfo Members

        public string __TableName
        {
            get { return "bizgazemobil_invoiceandorderadoption"; }
        }

        public SortList GetDefaultSort()
        {
            SortList sl = new SortList();
			// Earliest journal date first.
			sl.Add(new Sort("JournalDate", Unibase.Data.Enums.SortOrder.Asc));
            return sl;
        }

		public override Select GetQuery()
		{
			// Reads from the table name __TableName returns, with every column included.
			return new Select().From(__TableName).AllColumns();
		}
        #endregion
    }
}
