/*
 * Describes a lead row from mobilcrm_leadinformation together with display names looked up from
 * related tables. GetQuery aliases the lead table as li and left-outer-joins segment, channel,
 * size, behaviour, unit, source, status, consumption, organization, contact, plan and account-type
 * tables. Because of those outer joins, a lead is still returned when a lookup has no match, and
 * the matching name is then null. Several columns are renamed with "as" so they carry the names of
 * this class's properties, for example li.mobilleadid as dramedexleadid. GetDefaultSort orders by
 * the lead table's mobilleadid column.
 */
using System;
using Unibase.Data.Expressions;
using Unibase.Data.Sorting;
using Unibase.Data.Sql;
using Unibase.Platform.Data;
using Unibase.Platform.Objects.Data;
namespace Dramedex.Infos
{
    public partial class LeadInformation : BaseInfo, IInfo
    {
        /// <summary>
        /// Differs from GetQuery's table only by the li alias, which the column list and every join
        /// condition depend on.
        /// </summary>
        public string __TableName => "mobilcrm_leadinformation";
        public string LeadId { get; set; }
        /// <summary>
        /// GetQuery fills this by aliasing li.mobilleadid as dramedexleadid.
        /// </summary>
        public long DramedexLeadId { get; set; }
        public long LeadSourceId { get; set; }
        /// <summary>
        /// Filled the same way, from li.mobilservaccounttypeid aliased as
        /// dramedexservaccounttypeid.
        /// </summary>
        public long DramedexServAccountTypeId { get; set; }
        public string PostalCode { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Title { get; set; }
        public long RoleId { get; set; }
        public string Leademlocalmarketingprogram { get; set; }
        public string XomaccountId { get; set; }
        public long AccountId { get; set; }
        public string Companyname { get; set; }
        public string Owneremail { get; set; }
        /// <summary>
        /// GetQuery reads li.distributoraccountid, whose name matches DistributorAccountId further
        /// down, not this differently spelled property.
        /// </summary>
        public long DsitributorAccountId { get; set; }
        public string Salespersonname { get; set; }
        public string Engineername { get; set; }
        public string RecycleReason { get; set; }
        public string StateProvince { get; set; }
        /// <summary>
        /// Filled from li.distributorlubeengineeremail, aliased without the e before "mail" so the
        /// name matches this property.
        /// </summary>
        public string DistributorLubeEngineerMail { get; set; }
        public string PrimaryDistributorSalesrepName { get; set; }
        public string PrimaryDistributorSalesrepEmail { get; set; }
        public long CustomerSubchanneltypeId { get; set; }
        public long CustomerSegmentId { get; set; }
        public long SectorchannelId { get; set; }
        public long Subsectorsubchannelid { get; set; }
        public long Sizebuyerid { get; set; }
        public long UnitofmeasureId { get; set; }
        public long EstimatedyearlyconsumptionId { get; set; }
        public long LeadstatusId { get; set; }
        public string Linkedinprofile { get; set; }
        public string Distributormarketingprogram { get; set; }
        /// <summary>
        /// Only three members; ContactId refers to the property declared just below the enum.
        /// </summary>
        public enum Property
        {
            DramedexLeadId,
            LeadId,
            ContactId,
        }
        public string Description { get; set; }
        public string Comments { get; set; }
        public long ContactId { get; set; }
        public long Customerbehaviorcategoryid { get; set; }
        public long InstalledAppId { get; set; }

        /// <summary>
        /// These lookup names come from unqualified columns of the joined tables, so each name must
        /// stay unique across every joined table or the database rejects it as ambiguous.
        /// </summary>
        public string SegmentName { get; set; }
        public string SectorChannelName { get; set; }
        public string SubSectorChannelName { get; set; }
        public string CustomerSubChannelName { get; set; }
        public string SizeBuyerName { get; set; }
        public string CustomerBehaviourName { get; set; }
        public long DistributorAccountId { get; set; }
        public string Country { get; set; }
        public string Street { get; set; }
        public DateTime RequestSentDate { get; set; }

        public string FirstName { get; set; }
        public bool IsLeadConverted { get; set; }
        public string LastName { get; set; }
        public string MarketingProgram { get; set; }
        /// <summary>
        /// LeadStatusName and EstimatedName both come from an opportunitylistname column, of lst
        /// and eyc respectively, aliased apart so they do not collide; OpportunityListName is the
        /// same column from ouv under its own name.
        /// </summary>
        public string LeadStatusName { get; set; }
        public string EstimatedName { get; set; }
        public string OpportunityListName { get; set; }
        public string WebSite { get; set; }
        /// <summary>
        /// Taken from the contactname of the c join, which is reached through org; EbName is
        /// contactname from a second join of the contacts table, aliased eb on li.ebid.
        /// </summary>
        public string OrganizationName { get; set; }
        public string DramedexServAccountTypeName { get; set; }
        public string SourceName { get; set; }
        public long EbId { get; set; }
        public string EbName { get; set; }
        public bool IsfromL360 { get; set; }

        public SortList GetDefaultSort()
        {
            var sort = new SortList();
            // Sorts on the lead table's mobilleadid column, the source of DramedexLeadId; no
            // direction is passed.
            sort.Add(new Sort("mobilleadid"));
            return sort; ;
        }

        /// <summary>
        /// The account-type name is reached through a chain: org matches the lead's contactid, c
        /// matches org.organizationid, msp matches c.contactid, and ms matches
        /// msp.mobilservplanaccounttypeid. The name appears only when every link exists. Because
        /// these are left joins, a contact with more than one matching plan row returns the lead
        /// once per match.
        /// </summary>
        public override Select GetQuery()
        {

            // Each Columns argument is a string that may hold several comma-separated columns,
            // glued with + across lines; leaving out a comma where two pieces meet would merge two
            // column names into one.
            return new Select("mobilcrm_leadinformation li")
                .Columns("li.distributorlubeengineeremail as distributorlubeengineermail,li.isfroml360,li.description,li.title,li.firstname,li.lastname,li.contactid,li.mobilleadid,li.customersegmentid,"+
                "li.unitofmeasureid,li.customersegmentid", "li.leadid", "ouv.opportunitylistname", "ls.sourcename", "li.sectorchannelid,li.leadstatusid,"+ 
                "segmentname,sectorchannelname ,subsectorchannelname", "li.installedappid", "li.subsectorsubchannelid,"+
                "li.customersubchanneltypeid,li.sizebuyerid,li.customerbehaviorcategoryid,li.leadsourceid",
                "li.emlocalmarketingprogramsid,li.distributormarketingprogram,li.versionguid,li.statusid,"+
                "lst.opportunitylistname as leadstatusname,li.city,li.postalcode,li.street,li.requestsentdate,li.createddate,"+
                "li.accountid,li.mobilservaccounttypeid,li.stateprovince,li.country,li.distributoraccountid,"+
                "eyc.opportunitylistname as estimatedname,li.firstname,li.isleadconverted,li.marketingprogram,"+
                "li.website,li.xomaccountid,li.owneremail,c.contactname as organizationname,ms.mobilservaccounttypename as dramedexservaccounttypename,li.mobilleadid as dramedexleadid,li.mobilservaccounttypeid as dramedexservaccounttypeid",
                "customersubchannelname ,sizebuyername ,customerbehaviourname,li.ebid,eb.contactname as Ebname"
                )
                .LeftOuterJoin("mobilcases_customersegment cs", Exp.EqColumns("cs.customersegmentid", "li.customersegmentid"))
                .LeftOuterJoin("mobilcases_sectorchannel sc", Exp.EqColumns("sc.sectorchannelid", "li.sectorchannelid"))
                .LeftOuterJoin("mobilcases_subsectorsubchannel subc", Exp.EqColumns("subc.subsectorsubchannelid", "li.subsectorsubchannelid "))
                .LeftOuterJoin("mobilcases_customersubchanneltype csc", Exp.EqColumns("csc.customersubchanneltypeid", "li.customersubchanneltypeid "))
                .LeftOuterJoin("mobilcases_sizebuyer sb", Exp.EqColumns("sb.sizebuyerid", "li.sizebuyerid"))
                .LeftOuterJoin("mobilcases_customerbehaviour cb", Exp.EqColumns(" cb.customerbehaviourid", "li.Customerbehaviorcategoryid"))
                .LeftOuterJoin("dramedex_opportunityvolumeunitmeasure ouv", Exp.EqColumns(" ouv.unitofmeasureid", "li.unitofmeasureid"))
                .LeftOuterJoin("bizgazecrm_leadssources ls", Exp.EqColumns(" ls.leadsourceid" , "li.leadsourceid"))
                .LeftOuterJoin("dramedex_opportunityleadstatus lst", Exp.EqColumns(" lst.leadstatusid" , "li.leadstatusid"))
                .LeftOuterJoin("dramedex_opportunityestimatedyearlyconsumption eyc", Exp.EqColumns(" eyc.estimatedyearlyconsumptionid" , "li.estimatedyearlyconsumptionid"))
                .LeftOuterJoin("bizgazecrm_organizations org", Exp.EqColumns(" org.organizationid", "li.contactid"))
                .LeftOuterJoin("bizgazecrm_contacts c", Exp.EqColumns(" c.contactid", "org.organizationid"))
                .LeftOuterJoin("bizgazecrm_mobilservplans msp", Exp.EqColumns("msp.contactid", "c.contactid"))
                .LeftOuterJoin("mobilservcrm_accounttypes ms", Exp.EqColumns("ms.mobilservaccounttypeid", "msp.mobilservplanaccounttypeid"))
                .LeftOuterJoin("BIZGAZECRM_CONTACTS  eb",Exp.EqColumns("eb.contactid","li.ebid"))
                ;
        }
    }
}
