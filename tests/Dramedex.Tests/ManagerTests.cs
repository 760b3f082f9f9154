/*
 * Exercises the plug-in's lead, distributor, DBP, opportunity and MBC lead managers directly. Each
 * test seeds tenant 1 with its own SQL through Tenant, resolves a manager through M and calls it.
 * It then checks the response's Result or Message together with the rows left behind, read back
 * with Scalar or changed between calls with Sql. Several tests call the same method twice. This
 * shows that a second call updates or refreshes existing rows instead of adding new ones, and that
 * a refused call writes nothing.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Dramedex.Managers;
using Dramedex.Managers.Interfaces;
using Dramedex.Requests;
using Unibase.Data;
using Unibase.Dependency;
using Unibase.Platform.Data;
using Xunit;
using FileInfo = Unibase.Core.Helpers.FileHelper.Object.FileInfo;
using OpportunityRequest = Bizgaze.Transact.Opportunities.Requests.Opportunity;
using OpportunityItemRequest = Bizgaze.Transact.Opportunities.Requests.OpportunityItem;

namespace Dramedex.Tests
{
    // The plug-in's own managers, resolved from the container as the platform resolves them, on seeded tenants.
    public class ManagerTests : TestData
    {
        /// <summary>
        /// Seeds installed app 30 over the bizgazemobil_mbcmccmtcleads table and its key column. It
        /// also seeds stage 41 'Approved' of that app, under stage status 1. The stage test
        /// prepends this to its own SQL and passes app 30 and stage 41, so the stage move has an
        /// app and a target stage to resolve.
        /// </summary>
        private const string MbcApp =
            "INSERT INTO unibase_installedapps (installedappid, tablename, pkcolumn) VALUES (30, 'bizgazemobil_mbcmccmtcleads', 'mbcmccmtcleadid');" +
            "INSERT INTO unibase_stagestatus (stagestatusid, stagestatusname) VALUES (1, 'Open');" +
            "INSERT INTO unibase_stages (stageid, stagename, stagestatusid, installedappid) VALUES (41, 'Approved', 1, 30);";

        /// <summary>
        /// Goes to the dependency container on every call, so each test gets its manager the same
        /// way the platform would.
        /// </summary>
        private static T M<T>() => DependencyConfig.Resolve<T>();

        /// <summary>
        /// The CSV manager hands back the file content in FileData as base64, so it is decoded to
        /// bytes and read as UTF-8 text before its lines are checked.
        /// </summary>
        private static string Csv(FileInfo file) => Encoding.UTF8.GetString(Convert.FromBase64String(file.FileData));

        [Fact]
        public async Task LeadIsFoundByLeadIdContactIdAndL360LeadId()
        {
            var srequest = SelectRequest.FromRequest(Tenant(1,
                "INSERT INTO mobilcrm_leadinformation (mobilleadid, leadid, contactid) VALUES (8, 'L-8', 4), (9, 'L-9', 5);"));
            var leads = M<ILeadManager>();

            // The numeric overload matches the mobilleadid column, not leadid: 9 finds the row
            // whose leadid is 'L-9'.
            Assert.Equal("L-9", (await leads.GetDramedexLeadByLeadIdAsync(srequest, 9)).Result.LeadId);
            // Contact 5 belongs to the same row as mobilleadid 9, so both lookups answer 'L-9'.
            Assert.Equal("L-9", (await leads.GetDramedexLeadByContactIdAsync(srequest, 5)).Result.LeadId);
            // The string overload matches the leadid column itself: 'L-8' finds the row with
            // contact 4.
            Assert.Equal(4, (await leads.GetDramedexLeadAsync(srequest, "L-8")).Result.ContactId);
            // An id with no row gives a null Result rather than a failed response.
            Assert.Null((await leads.GetDramedexLeadByLeadIdAsync(srequest, 7)).Result);
        }

        [Fact]
        public async Task DistributorIdentityIsTheTenantAssignedToTheSourceValuesOrganizationOrAnErrorAtTheFirstMissingStep()
        {
            // Tenant 2 must exist because organization o1 is assigned to it, and D-1's identity is
            // generated for that tenant.
            Tenant(2);
            // Tenant 1 gets source 3. Sync settings map each distributor value of a source to an
            // organization's versionguid. Each organization names the tenant it is assigned to.
            var request = Tenant(1,
                "UPDATE unibase_tenants SET sourceid = 3;" +
                "INSERT INTO unibase_syncsettings (sourceid, value, refguid) VALUES (3, 'D-1', 'o1'), (3, 'D-2', 'o2'), (3, 'D-3', 'o3'), (3, 'D-4', 'none'), (4, 'D-5', 'o1');" +
                "INSERT INTO bizgazecrm_organizations (organizationid, assaignedtenantid, versionguid) VALUES (11, 2, 'o1'), (12, 0, 'o2'), (13, 9, 'o3');");
            var dramedex = M<IDramedexManager>();

            // D-1 is under source 3, points to o1, which is organization 11, which is assigned
            // tenant 2, so the identity's TenantId is 2.
            Assert.Equal(2, (await dramedex.GetDistibutorIdentityForL360Async(request, "D-1")).Result.TenantId);
            var errors = new List<string>();
            // Each value stops at a different step. D-5 belongs to source 4, not the tenant's
            // source 3. D-4 points to 'none', which no organization carries. D-2's organization 12
            // has tenant 0. D-3's organization 13 names tenant 9, which was never seeded.
            foreach (var value in new[] { "D-5", "D-4", "D-2", "D-3" })
                errors.Add((await dramedex.GetDistibutorIdentityForL360Async(request, value)).Message);
            // The messages are compared in the loop's order, one per value.
            Assert.Equal(new[] { "Please Enter Valid SourceName Or DistributorAccountId", "Distributor Organization Not Found - D-4",
                "Distributor has no Tenant - D-2", "Generate Identity failed for Tenant - 9" }, errors);
        }

        [Fact]
        public async Task DbpPlanningsAreSavedAndTheLastIsAnsweredWithItsState()
        {
            // Plan 4 already exists as 'Old', so a saved plan carrying PlanId 4 must update it
            // rather than add another row.
            var request = Tenant(1,
                "INSERT INTO bizgazecrm_states (stateid, statename) VALUES (7, 'Kerala');" +
                "INSERT INTO bizgazetm_dbp_targetplannings (planid, planname) VALUES (4, 'Old');");

            // The first plan carries id 4 and the second none. So one update and one insert are
            // expected. The response answers with the last plan saved, with its state name joined
            // from state 7.
            var saved = await M<IDBPManager>().SaveDBPPlanningsAsync(request, new List<DBPPlanning>
            {
                new DBPPlanning { PlanId = 4, PlanName = "North", TotalQty = 10 },
                new DBPPlanning { PlanName = "South", StateId = 7, TotalQty = 20, TargetDefinitionId = 9 }
            });

            Assert.Equal("South", saved.Result.PlanName);
            Assert.Equal("Kerala", saved.Result.StateName);
            Assert.Equal("North", Scalar(1, "SELECT planname FROM bizgazetm_dbp_targetplannings WHERE planid = 4"));
            // Two rows in all, the seeded one renamed plus one new, show that plan 4 was not
            // inserted a second time.
            Assert.Equal(2L, Scalar(1, "SELECT count(*) FROM bizgazetm_dbp_targetplannings"));
        }

        [Fact]
        public async Task DbpTargetIsUpdatedByItsIdOrInserted()
        {
            // Target 5 exists with January 10, so a save carrying DBPTargetId 5 has a row to
            // update.
            var request = Tenant(1, "INSERT INTO bizgazetm_dbptargets (dbptargetid, january) VALUES (5, 10);");

            // The first save carries id 5 and overwrites January with 25. The second carries no id
            // and is inserted, taking the next id, 6.
            await M<IDBPManager>().SaveDBPTargetAsync(request, new DBPTarget { DBPTargetId = 5, January = 25 });
            await M<IDBPManager>().SaveDBPTargetAsync(request, new DBPTarget { SegmentTagId = 2, January = 40, TargetDefinitionId = 9 });

            // The January column reads back with '.0'. Row 5 reads targetdefinitionid 0, while the
            // inserted row keeps the 9 it was saved with.
            Assert.Equal("5:25.0:0,6:40.0:9", Scalar(1, "SELECT group_concat(dbptargetid || ':' || january || ':' || targetdefinitionid) FROM bizgazetm_dbptargets"));
        }

        [Fact]
        public async Task CompetitorsAreThoseOfTheOpportunity()
        {
            // Opportunity 3 has competitor 71 and opportunity 4 has competitor 70. The competitor
            // names come from the contacts table.
            var srequest = SelectRequest.FromRequest(Tenant(1,
                "INSERT INTO bizgazecrm_contacts (contactid, contactname) VALUES (70, 'Shell'), (71, 'Castrol');" +
                "INSERT INTO bizgazetransact_opportunities (opportunityid) VALUES (3), (4);" +
                "INSERT INTO bizgazetransact_opportunitycompetitors (opportunityid, competitorid) VALUES (3, 71), (4, 70);"));

            var competitors = (await M<IOpportunityManager>().GetCompetitorsAsync(srequest, 3)).Result;

            // Only opportunity 3's competitor is returned, named from its contact, so Shell from
            // opportunity 4 must not appear.
            Assert.Equal(new[] { "Castrol" }, competitors.Select(x => x.CompetitorName));
        }

        [Fact]
        public async Task OpportunityDetailsAreTheContactAddressAndBranchCompanyOrNotFound()
        {
            // The addresses are seeded under contact id 5, the same number as the organization,
            // and only address 61 is marked default. Branch 2 belongs to company 8.
            var srequest = SelectRequest.FromRequest(Tenant(1,
                "INSERT INTO bizgazecrm_organizations (organizationid, defaultorgcontactid) VALUES (5, 51);" +
                "INSERT INTO bizgazecrm_contactaddress (contactaddressid, contactid, isdefault) VALUES (60, 5, 0), (61, 5, 1);" +
                "INSERT INTO bizgazecrm_branches (branchid, companyid) VALUES (2, 8);"));
            var opportunities = M<IOpportunityManager>();

            // The same id, 5, is passed twice, once as an organization (last flag false) and once
            // as a lead (true). LOB 4 and branch 2 are passed through.
            var details = (await opportunities.GetDetailsAsync(srequest, 5, 4, default, 2, false)).Result;
            var lead = (await opportunities.GetDetailsAsync(srequest, 5, 4, default, 2, true)).Result;

            // The organization call fills OrganizationId 5 and leaves LeadId 0. It takes contact
            // 51 from the organization, uses default address 61 for both billing and shipping,
            // keeps LOB 4 and branch 2, and adds company 8 from the branch.
            Assert.Equal("5:0:51:61:61:4:2:8", string.Join(":", details.OrganizationId, details.LeadId, details.OrgContactId,
                details.BillingAddressId, details.ShippingAddressId, details.LobId, details.BranchId, details.CompanyId));
            // With the lead flag, the id moves to LeadId and OrganizationId stays 0.
            Assert.Equal("0:5", lead.OrganizationId + ":" + lead.LeadId);
            // Lead 6 has nothing seeded, so the lead path answers 'Lead Not Found' instead of a
            // result.
            Assert.Equal("Lead Not Found", (await opportunities.GetDetailsAsync(srequest, 6, 4, default, 2, true)).Message);
        }

        [Fact]
        public async Task CommentIsSavedOnItsOpportunityOrRefusedWithoutOne()
        {
            var request = Tenant(1, "INSERT INTO bizgazetransact_opportunities (opportunityid, opportunityno) VALUES (3, 'OP-3');");
            // The manager takes a dynamic comment, so an ExpandoObject with just RefId and
            // CommentBody stands in for it.
            dynamic comment = new ExpandoObject();
            comment.RefId = 3;
            comment.CommentBody = "Call back";

            var saved = await M<IOpportunityManager>().SaveCommentsAsync(request, comment);
            // The same object is reused with an opportunity id that was never seeded, to show the
            // refusal path.
            comment.RefId = 4;
            var refused = await M<IOpportunityManager>().SaveCommentsAsync(request, comment);

            Assert.Equal("OP-3", saved.Result.OpportunityNo);
            // The 7 is not in the comment object, so the manager takes fromuserid from the request
            // that Tenant built.
            Assert.Equal("Call back:7", Scalar(1, "SELECT commentbody || ':' || fromuserid FROM unibase_comments WHERE refid = 3"));
            Assert.Equal("Opportunity Not Found", refused.Message);
            // One comment in all: the refused call for opportunity 4 wrote nothing.
            Assert.Equal(1L, Scalar(1, "SELECT count(*) FROM unibase_comments"));
        }

        [Fact]
        public async Task OpportunityIsSavedWithItsItemsThenUpdatedAndFoundByNumberAndItem()
        {
            var request = Tenant(1);
            var opportunities = M<IOpportunityManager>();
            // Validation needs an organization and a name; the one item, 100 at price 9, is saved
            // with the opportunity.
            var opportunity = new OpportunityRequest { OrganizationId = 5, OpportunityName = "Sales", OpportunityItems = { new OpportunityItemRequest { ItemId = 100, UnitPrice = 9 } } };

            var saved = (await opportunities.SaveOpportunityAsync(request, opportunity, true)).Result;
            // The number is set directly in the table so the opportunity can be looked up by
            // 'OP-1' afterwards.
            Sql(1, "UPDATE bizgazetransact_opportunities SET opportunityno = 'OP-1'");
            opportunity.OpportunityName = "Renewal";
            opportunity.OpportunityItems[0].UnitPrice = 12;
            // The same object is saved again with a new name and item price.
            await opportunities.SaveOpportunityAsync(request, opportunity, true);
            var srequest = SelectRequest.FromRequest(request);

            Assert.Equal("Renewal", (await opportunities.GetOpportunityByOpportunityNoAsync(srequest, "OP-1")).Result.OpportunityName);
            // The item is found by the opportunity id of the first save and item id 100, and it
            // carries the second save's price, 12.
            Assert.Equal(12m, (await opportunities.GetOpportunityItembyOpportunityandItemAsync(srequest, saved.OpportunityId, 100)).Result.UnitPrice);
            // Counts of 1 and 1 show that the second save updated both rows instead of adding an
            // opportunity and an item.
            Assert.Equal("1:1", Scalar(1, "SELECT (SELECT count(*) FROM bizgazetransact_opportunities) || ':' || (SELECT count(*) FROM bizgazetransact_opportunityitems)"));
            Assert.Null((await opportunities.GetOpportunityByOpportunityNoAsync(srequest, "OP-2")).Result);
        }

        [Fact]
        public async Task OpportunityWithoutOrganizationOrNameIsRefusedWhenValidated()
        {
            // An empty opportunity, saved with the validation flag on, fails on both required
            // fields.
            var saved = await M<IOpportunityManager>().SaveOpportunityAsync(Tenant(1), new OpportunityRequest(), true);

            Assert.Equal(ResponseStatus.Failed, saved.Status);
            // Both messages come back in one string, joined by a newline, organization first.
            Assert.Equal("Organization or Lead is Required\nOpportunity Name is Required", saved.Message);
            // Nothing is written when validation fails.
            Assert.Equal(0L, Scalar(1, "SELECT count(*) FROM bizgazetransact_opportunities"));
        }

        [Fact]
        public async Task StageMovesOnlyOnceTheLeadHasADocumentOrTheTmRmAndMarketingApprovals()
        {
            // Lead 6, version g6, sits at stage 40 with only the RM approval. Its only document is
            // the generated 'MBCMCC Document Details' one.
            var request = Tenant(1, MbcApp + "INSERT INTO bizgazemobil_mbcmccmtcleads (mbcmccmtcleadid, versionguid, stageid, rmapprovalstatus) VALUES (6, 'g6', 40, 1);" +
                "INSERT INTO unibase_documents (documentname, refid) VALUES ('MBCMCC Document Details', 6);");
            var leads = M<IMbcMccMtcLeadsManager>();

            // The generated details document alone does not count as uploaded, so the document
            // check refuses.
            Assert.Equal("Please upload the documents of the MBC Lead", (await leads.CheckMbcMccMtcLeadsDocumentsByMbcMccMtcLeadIdAsync(request, 6, 30, "g6", 41)).Message);
            // With only RM approved, the message lists the two approvals still missing, TM and
            // Marketing, in that order.
            Assert.Equal("Approval pending from TM, Marketing", (await leads.StageChangeByMasterApprovalAsync(request, 6, 30, "g6", 41)).Message);
            Assert.Equal("MBC Lead Not Found", (await leads.CheckMbcMccMtcLeadsDocumentsByMbcMccMtcLeadIdAsync(request, 7, 30, "g7", 41)).Message);
            // None of the refused calls recorded a stage change.
            Assert.Equal(0L, Scalar(1, "SELECT count(*) FROM unibase_stagechanges"));

            // A real document ('PAN') and the TM and Marketing approvals are added, so both checks
            // now pass.
            Sql(1, "INSERT INTO unibase_documents (documentname, refid) VALUES ('PAN', 6); UPDATE bizgazemobil_mbcmccmtcleads SET tmapprovalstatus = 1, marketingapprovalstatus = 1;");
            await leads.CheckMbcMccMtcLeadsDocumentsByMbcMccMtcLeadIdAsync(request, 6, 30, "g6", 41);
            await leads.StageChangeByMasterApprovalAsync(request, 6, 30, "g6", 41);

            // Two changes are recorded. The first moves the lead from 40 to 41, and the second
            // starts from 41 because the lead is already there.
            Assert.Equal("40:41,41:41", Scalar(1, "SELECT group_concat(oldstageid || ':' || stageid) FROM unibase_stagechanges"));
        }

        [Fact]
        public async Task DocumentFilePathIsTheLeadsFileOrNotFound()
        {
            // Lead 6 has the generated details document (id 0) and a PAN document (id 1); the GST
            // document belongs to lead 7.
            var srequest = SelectRequest.FromRequest(Tenant(1,
                "INSERT INTO unibase_documents (documentid, documentname, refid) VALUES (0, 'MBCMCC Document Details', 6), (1, 'PAN', 6), (2, 'GST', 7);" +
                "INSERT INTO unibase_documentfiles (documentid, documentfilepath) VALUES (0, '~/_files/tenant1/0/details.csv'), (1, '~/_files/tenant1/1/pan.pdf'), (2, '~/_files/tenant1/2/gst.pdf');"));
            var leads = M<IMbcMccMtcLeadsManager>();

            // Of lead 6's two files, the PAN path is returned, not the details CSV.
            Assert.Equal("~/_files/tenant1/1/pan.pdf", (await leads.GetDocumentFilePathAsync(srequest, 6)).Result);
            // No document refers to 8, so the result is the 'Document Not Found' message.
            Assert.Equal("Document Not Found", (await leads.GetDocumentFilePathAsync(srequest, 8)).Message);
        }

        [Fact]
        public async Task OfferContactIsDeletedOrNotFound()
        {
            var request = Tenant(1, "INSERT INTO bizgazetransact_offercontacts (offercontactid, offerid) VALUES (3, 1), (4, 1);");
            var leads = M<IMbcMccMtcLeadsManager>();

            // The delete removes the row outright, so only 4 remains.
            await leads.DeleteMbcOfferContactsAsync(request, 3);

            Assert.Equal("4", Scalar(1, "SELECT group_concat(offercontactid) FROM bizgazetransact_offercontacts"));
            // Deleting 3 again finds nothing and answers with the not-found message.
            Assert.Equal("Offer Contact Not Found", (await leads.DeleteMbcOfferContactsAsync(request, 3)).Message);
        }

        [Fact]
        public async Task LeadDetailsCsvHoldsTheLeadAndItsProducts()
        {
            // Both leads 6 and 7 list product 100, so the CSV must pick only lead 6's products.
            // The item name comes from the items table.
            var request = Tenant(1,
                "INSERT INTO bizgazetransact_items (itemid, itemname) VALUES (100, 'Mobil 1');" +
                "INSERT INTO bizgazemobil_mbcmccmtcleads (mbcmccmtcleadid, versionguid, leadname) VALUES (6, 'g6', 'Acme');" +
                "INSERT INTO bizgazemobil_mbcmccmtcleadproducts (mbcmccmtcleadid, productid) VALUES (6, 100), (7, 100);");

            // Result is typed loosely and is cast to the helper's FileInfo to read its base64
            // data.
            var csv = Csv((FileInfo)(await M<IMbcMccMtcLeadsManager>().MBCDetailsCSVAsync(request, 6, "g6")).Result);

            Assert.Contains("Acme", csv);
            // Exactly one line ends with the product id and its item name, so lead 7's copy of
            // product 100 is left out.
            Assert.Single(csv.Split(Environment.NewLine), line => line.EndsWith(",100,Mobil 1"));
        }

        [Fact]
        public async Task CsvRefreshMakesEachLeadsCsvDocumentOnceAndAnew()
        {
            var request = Tenant(1, "INSERT INTO bizgazemobil_mbcmccmtcleads (mbcmccmtcleadid, versionguid, leadname) VALUES (6, 'g6', 'Acme'), (7, 'g7', 'Bolt');");
            var leads = M<IMbcMccMtcLeadsManager>();

            // The first refresh creates each lead's details document and file.
            await leads.RefreshMBCLeadCsvFileData_Async(request);
            // Lead 6 is renamed between the two refreshes so that the file's content shows whether
            // it was rewritten.
            Sql(1, "UPDATE bizgazemobil_mbcmccmtcleads SET leadname = 'Acme Motors' WHERE mbcmccmtcleadid = 6;");
            var refreshed = await leads.RefreshMBCLeadCsvFileData_Async(request);
            var path = (string)Scalar(1, "SELECT documentfilepath FROM unibase_documentfiles f JOIN unibase_documents d ON d.documentid = f.documentid WHERE d.refid = 6");

            Assert.Equal(ResponseStatus.Success, refreshed.Status);
            // Each lead still has one details document with one file after two refreshes, so the
            // second refresh replaced the file instead of adding one.
            Assert.Equal("6:1,7:1", Scalar(1, "SELECT group_concat(refid || ':' || (SELECT count(*) FROM unibase_documentfiles f WHERE f.documentid = d.documentid)) " +
                "FROM unibase_documents d WHERE documentname = 'MBCMCC Document Details'"));
            // The stored path begins with '~/', which Substring(2) drops before joining it to the
            // data folder. The file holds the new name.
            Assert.Contains("Acme Motors", File.ReadAllText(Path.Combine(UnibaseData.DataFolder, path.Substring(2))));
        }

        [Fact]
        public async Task MonthlyEligibilityIsThisMonthsVolumeAgainstTheCommittedVolumePerMonthOfTheTenure()
        {
            // Volumes are dated in the current UTC month, so they fall in the month the refresh
            // measures whenever the test runs.
            var month = DateTime.UtcNow.ToString("yyyy-MM");
            // Lead 6 commits 120 over a tenure of 12 with no dates. Lead 7 commits 120 with tenure
            // 0 but has a start and end date a year apart. The volume view is keyed by
            // organization, matching each lead's contact id.
            var request = Tenant(1,
                "INSERT INTO bizgazemobil_mbcmccmtcleads (mbcmccmtcleadid, contactid, committedvolume, agreementtenure, agreementstartdate, agreementenddate) " +
                "VALUES (6, 5, 120, 12, NULL, NULL), (7, 8, 120, 0, '2025-01-01', '2025-12-31');" +
                "INSERT INTO vw_bizgazetransact_dsroverallvolume (organizationid, ownerid, quantity, journaldate) VALUES " +
                "(5, 2, 6, '" + month + "-01'), (5, 3, 5, '" + month + "-02'), (5, 2, 50, '2000-01-01'), (8, 2, 9, '" + month + "-01');");
            var leads = M<IMbcMccMtcLeadsManager>();

            // Running the refresh twice must still leave one eligibility row per lead.
            await leads.RefreshMonthlyWiseEligibilityForAllTenants_Async(request);
            await leads.RefreshMonthlyWiseEligibilityForAllTenants_Async(request);

            // Lead 6 gets 6 + 5 = 11 from both owners this month, while the old 50 is left out.
            // 120 / 12 = 10 a month, and 11 reaches 10, so it is eligible. Lead 7 also gets 10 a
            // month despite tenure 0, but 9 falls short, so it is not eligible.
            Assert.Equal("6:11.0:10.0:1,7:9.0:10.0:0", Scalar(1,
                "SELECT group_concat(mbcmccmtcleadid || ':' || dmsvolume || ':' || monthlycommittedvolume || ':' || iseligible) FROM bizgazemobil_mbcmonthlyeligibility"));
        }
    }
}
