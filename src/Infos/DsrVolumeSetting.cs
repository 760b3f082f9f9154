/*
 * Reads rows of bizgazemobil_dsrvolumesetting, the same table DSRVolumeSettingEntity writes,
 * selecting all columns and sorting them by dsrvolumesettingid ascending. The flags here use int
 * and byte rather than the entity's bool.
 */
using Unibase.Data.Sql;
using Unibase.Data.Sorting;
using Unibase.Platform.Data;

namespace Dramedex.Infos
{
public class DsrVolumeSetting : BaseInfo, IInfo
    {
         
		public long DsrVolumeSettingId { get; set; }
		public string Quarter { get; set; }
		public string Year { get; set; }
		public string CustomerTag { get; set; }
		public long EmployeeTagId { get; set; }
		public string ItemIds { get; set; }
		/// <summary>
		/// Int here and bool in DSRVolumeSettingEntity, even though both map the same table.
		/// </summary>
		public int IsIncluded { get; set; }
		public int IsRequired { get; set; }
		/// <summary>
		/// Byte-typed flag that has no counterpart on the entity class.
		/// </summary>
		public byte IsManualSecData { get; set; }
		public long DsrTargetConfigId { get; set; }
				public string ItemName { get; set; }
				public string Sku { get; set; }
		public bool IncludeItems { get; set; }
		public bool RequiredCustomerTag { get; set; }
				public string EmployeeType { get; set; }
		public long EmployeeTypeId { get; set; }

        /// <summary>
        /// Unlike most infos in this set, this enum lists two members.
        /// </summary>
        public enum Property
        {
            DsrVolumeSettingId,
            EmployeeTypeId,
        }

        

        

        #region IInfo Members

        public string __TableName
        {
            get { return "bizgazemobil_dsrvolumesetting"; }
        }

        public SortList GetDefaultSort()
        {
            SortList sl = new SortList();
			// Ascending key order lists settings in the order their ids were assigned.
			sl.Add(new Sort("dsrvolumesettingid", Unibase.Data.Enums.SortOrder.Asc));
            return sl;
        }

		public override Select GetQuery()
		{
			return new Select().From(__TableName).AllColumns();
		}
        #endregion
    }
}
