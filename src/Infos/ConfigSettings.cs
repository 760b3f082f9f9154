/*
 * Maps one row of the bizgazemobil_dsrtargetconfigsettings table to an object. GetQuery reads that
 * table with an explicit column list, and GetDefaultSort orders the results by
 * dsrtargetconfigsettingid, highest id first. The select also reads record-keeping columns, such
 * as tenantid, versionguid and createddate, that are not declared as properties in this class.
 */
using Unibase.Data.Expressions;
using Unibase.Data.Sorting;
using Unibase.Data.Sql;
using Unibase.Platform.Data;
using Unibase.Platform.Objects.Data;

namespace Dramedex.Infos
{
    public class ConfigSettings : BaseInfo, IInfo
    {
        /// <summary>
        /// This must name the same table that GetQuery reads from; the two strings are written
        /// separately, so a rename has to change both.
        /// </summary>
        public string __TableName => "bizgazemobil_dsrtargetconfigsettings";
        public long DsrTargetConfigSettingId { get; set; }
        public long BaseTargetConfigId { get; set; }
        public long DsrTargetConfigId { get; set; }
        public int QuantityTypeId { get; set; }
        public int SlabTypeId { get; set; }
        public long EmployeeTypeId { get; set; }
        public long DistributorTypeId { get; set; }
        public decimal Slab { get; set; }
        public decimal PerLiterQuantity { get; set; }
        public decimal Reward { get; set; }
        public int IncentiveQuantityTypeId { get; set; }
        public string QuantityName { get; set; }
        public string SlabColumnName { get; set; }
        public string IncentiveQuantityName { get; set; }
        public string EmployeeType { get; set; }
        public string DistributorType { get; set; }
        public bool IsPercentage { get; set; }
        /// <summary>
        /// IncentiveMandatoryQuantityName and IncentiveMandatoryQuantity are not in GetQuery's
        /// column list, so a row read through that query does not fill them.
        /// </summary>
        public string IncentiveMandatoryQuantityName { get; set; }
        public int IncentiveMandatoryQuantity { get; set; }
        /// <summary>
        /// Lists only four properties by name, the three id columns and EmployeeTypeId; other
        /// properties have no member here.
        /// </summary>
        public enum Property
        {
            DsrTargetConfigSettingId,
            DsrTargetConfigId,
            BaseTargetConfigId,
            EmployeeTypeId
        }
        public SortList GetDefaultSort()
        {
            var sort = new SortList();
            // Descending on the primary id column, so ids 5, 9 and 12 come back as 12, 9, 5.
            sort.Add(new Sort("dsrtargetconfigsettingid", Unibase.Data.Enums.SortOrder.Desc));
            return sort; ;
        }

        public override Select GetQuery()
        {
            // A new property is read only if its column is added here, written as the property
            // name in lowercase.
            return new Select().From("bizgazemobil_dsrtargetconfigsettings").Columns("dsrtargetconfigsettingid",
                "dsrtargetconfigid",
                "quantitytypeid",
                "basetargetconfigid",
                "slabtypeid",
                "employeetypeid",
                "distributortypeid",
                "slab",
                "perliterquantity",
                "reward",
                "incentivequantitytypeid",
                "quantityname",
                "slabcolumnname",
                "incentivequantityname",
                "createdby",
                "tenantid",
                "versionguid",
                "statusid",
                "createddate",
                "lastupdateddate",
                "lastupdatedby",
                "latid",
                "lngid",
                "ownerid",
                "remoteid",
                "sourceid",
                "ipaddress",
                "deviceid",
                "installedappid",
                "ispercentage",
                "employeetype",
                "distributortype"
                );
        }
    }

}
