/*
 * Holds one lead record of the bizgazemobil_mbcmccmtcleads table: agreement terms, contact and
 * bank details, workshop capacity and staffing figures, approval flags and location ids. Unlike
 * the other info classes here, it declares the record-keeping fields TenantId, VersionGuid,
 * StatusId, CreatedBy and CreatedDate itself. The Property enum names every property, and
 * GetDefaultSort orders by the mbcmccmtcleadid column.
 */
using System;
using Unibase.Data.Expressions;
using Unibase.Data.Sorting;
using Unibase.Data.Sql;
using Unibase.Platform.Data;
using Unibase.Platform.Objects.Data;

namespace Dramedex.Infos
{
    public class MbcMccMtcLeads : BaseInfo, IInfo
    {
        /// <summary>
        /// Lowercasing the MbcMccMtcLeadId property gives mbcmccmtcleadid, the column that
        /// GetDefaultSort relies on in this table.
        /// </summary>
        public string __TableName => "bizgazemobil_mbcmccmtcleads";

        public long MbcMccMtcLeadId { get; set; }
        /// <summary>
        /// Has exactly one member for every property in the class, under the same name; a new
        /// property needs a matching member to keep that one-to-one set. The last members are not
        /// in the same order as the properties, so code should refer to members by name, not by
        /// their numeric value.
        /// </summary>
        public enum Property
        {
            MbcMccMtcLeadId,
            StageId,
            SeriesId,
            Description,
            Code,
            CreatedBy,
            StageReasonId,
            TenantId,
            VersionGuid,
            StatusId,
            CreatedDate,
            LeadName,
            InstalledAppId,
            ContactId,
            AgreementStartDate,
            AgreementEndDate,
            AgreementTenure,
            CommittedVolume,
            PhoneNumber1,
            PhoneNumber2,
            GeoTagLocation,
            Vattincst,
            AnnualTurnOver,
            BeneficiaryName,
            BankName,
            PhoneNo,
            BankAddress,
            BankCity,
            BankBranch,
            AccountType,
            AccountNo,
            IfscCode,
            PanNo,
            NoOfVehiclesServiced,
            NoOfLubeServices,
            PresentLubeBrand,
            VolumeOfEngineOil,
            MajorCarsServiced,
            PresentlyContractedForLubes,
            TotalBays,
            ReceptionArea,
            CustomerLounge,
            TotalIwsArea,
            ServiceManagers,
            SuperVisors,
            Mechanics,
            InternetFacility,
            SiteVisibility,
            AgreedForExclusivity,
            CanRemoveExistingBoard,
            YearsInBusiness,
            SiteOwnerShip,
            RetailCounterPresent,
            OfferId,
            RefGuid,
            SubmitForApproval,
            TmApprovalStatus,
            RmApprovalStatus,
            MarketingApprovalStatus,
            LeadStatus,
            SpocId,
            ReNewType,
            DetailHtml,
            IwsTypeId,
            PortalId,
            IsManualSecData,
            ProposedCategoryId,
            StateId,
            DistrictId,
            CityId,
            Address,
            GlobalCin,
            PinCode,
            DmsVolume,
            GstNo,
            DistributorId,
            WorkShopId

        }
        public long StageId { get; set; }
        public long SeriesId { get; set; }
        public string Description { get; set; }
        public string Code { get; set; }
        public long CreatedBy { get; set; }
        public long StageReasonId { get; set; }
        public long TenantId { get; set; }
        public string VersionGuid { get; set; }
        public int StatusId { get; set; }
        public DateTime CreatedDate { get; set; }
        public string LeadName { get; set; }
        public long InstalledAppId { get; set; }
        public long ContactId { get; set; }
        /// <summary>
        /// DateTime is a value type, so CreatedDate and the agreement dates are never null; an
        /// unset one holds DateTime.MinValue.
        /// </summary>
        public DateTime AgreementStartDate { get; set; }
        public DateTime AgreementEndDate { get; set; }
        /// <summary>
        /// A separate whole-number field; nothing in this class derives it from the start and end
        /// dates, so it can differ from them.
        /// </summary>
        public long AgreementTenure { get; set; }
        /// <summary>
        /// CommittedVolume, AnnualTurnOver, VolumeOfEngineOil and TotalIwsArea are decimal, while
        /// DmsVolume further down is an int and holds whole numbers only.
        /// </summary>
        public decimal CommittedVolume { get; set; }
        public string PhoneNumber1 { get; set; }
        public string PhoneNumber2 { get; set; }
        public string GeoTagLocation { get; set; }
        public string Vattincst { get; set; }
        public decimal AnnualTurnOver { get; set; }
        /// <summary>
        /// Bank and tax identifiers are strings, so an account number starting with 00 keeps its
        /// leading zeros, which a numeric type would drop.
        /// </summary>
        public string BeneficiaryName { get; set; }
        public string BankName { get; set; }
        public string PhoneNo { get; set; }
        public string BankAddress { get; set; }
        public string BankCity { get; set; }
        public string BankBranch { get; set; }
        public string AccountType { get; set; }
        public string AccountNo { get; set; }
        public string IfscCode { get; set; }
        public string PanNo { get; set; }
        public long NoOfVehiclesServiced { get; set; }
        public long NoOfLubeServices { get; set; }
        public string PresentLubeBrand { get; set; }
        public decimal VolumeOfEngineOil { get; set; }
        public string MajorCarsServiced { get; set; }
        public string PresentlyContractedForLubes { get; set; }
        public long TotalBays { get; set; }
        /// <summary>
        /// Facility answers such as ReceptionArea, InternetFacility and AgreedForExclusivity are
        /// strings, not bools, so this class does not fix their allowed values.
        /// </summary>
        public string ReceptionArea { get; set; }
        public string CustomerLounge { get; set; }
        public decimal TotalIwsArea { get; set; }
        public long ServiceManagers { get; set; }
        public long SuperVisors { get; set; }
        public long Mechanics { get; set; }
        public string InternetFacility { get; set; }
        public string SiteVisibility { get; set; }
        public string AgreedForExclusivity { get; set; }
        public string CanRemoveExistingBoard { get; set; }
        public int YearsInBusiness { get; set; }
        public string SiteOwnerShip { get; set; }
        public string RetailCounterPresent { get; set; }
        public long OfferId { get; set; }
        public string RefGuid { get; set; }
        /// <summary>
        /// SubmitForApproval and the three approval flags default to false, so a new record starts
        /// unsubmitted, with every approval level false; LeadStatus is a free string kept apart
        /// from them.
        /// </summary>
        public bool SubmitForApproval { get; set; }
        public bool TmApprovalStatus { get; set; }
        public bool RmApprovalStatus { get; set; }
        public bool MarketingApprovalStatus { get; set; }
        public string LeadStatus { get; set; }
        public long SpocId { get; set; }
        public string ReNewType { get; set; }
        public string DetailHtml { get; set; }
        public bool IsManualSecData { get; set; }
        public long PortalId { get; set; }
        public int IwsTypeId { get; set; }
        public int ProposedCategoryId { get; set; }
        /// <summary>
        /// Location is held twice, as StateId, DistrictId and CityId and as the free-text Address
        /// and PinCode; nothing here keeps the two in step.
        /// </summary>
        public long StateId { get; set; }
        public long DistrictId { get; set; }
        public long CityId { get; set; }
        public string Address { get; set; }
        public string GlobalCin { get; set; }
        public string PinCode { get; set; }
        public int DmsVolume { get; set; }
        public long DistributorId { get; set; }
        public string GstNo { get; set; }
        public int WorkShopId { get; set; }

        public SortList GetDefaultSort()
        {
            var sort = new SortList();
            // Sorts on the primary id column with no explicit direction.
            sort.Add(new Sort("mbcmccmtcleadid"));
            return sort; ;
        }
    }
}
