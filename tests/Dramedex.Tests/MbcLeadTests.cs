/*
 * Runs named example requests for the MBC lead actions through RunExampleAsync. Most tests alter
 * the example first, through a callback that edits its JSON (payload, docParameters, the sql
 * array, stopLoop) or extra SQL. Each then checks the answer's status, message and result object,
 * and the rows or files left in tenants 1 and 2. Every failing variant also checks that nothing
 * was saved.
 */
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Unibase.Data;
using Xunit;

namespace Dramedex.Tests
{
    /// <summary>
    /// Each test starts from one example and changes only the part it needs, so the expected values
    /// are those the example itself seeds.
    /// </summary>
    public class MbcLeadTests : TestData
    {
        [Fact]
        public async Task MbcRenewalFillsTheLeadFromTheOrganizationAndItsDmsVolume()
        {
            // Another organization's volume counts for none.
            var answer = await RunExampleAsync("mbc-renewal", sql: "INSERT INTO vw_bizgazetransact_dsroverallvolume (organizationid, ownerid, quantity) VALUES (502, 22, 999);");

            // The renewal answers with the lead object filled from the organization. That covers
            // its CIN, pincode, city, state, district and address, its DMS volume of 150,
            // distributor 21 and renew type 'Renewal'.
            var obj = answer["result"]["Obj"];
            Assert.Equal("U50404TN2010PTC1", (string)obj["globalcin"]);
            Assert.Equal("600002", (string)obj["pincode"]);
            Assert.Equal(new[] { 400L, 4L, 40L }, new[] { (long)obj["cityid"], (long)obj["stateid"], (long)obj["districtid"] });
            Assert.Equal("Anna Salai", (string)obj["address"]);
            Assert.Equal(150L, (long)obj["dmsvolume"]);
            Assert.Equal(21L, (long)obj["distributorid"]);
            Assert.Equal("Renewal", (string)obj["renewtype"]);
        }

        [Fact]
        public async Task MbcRenewalOfAnOrganizationWithoutAddressFillsTheRest()
        {
            // With every contact address removed, the renewal still fills the fields that do not
            // come from an address.
            var answer = await RunExampleAsync("mbc-renewal", sql: "DELETE FROM bizgazecrm_contactaddress;");

            // cityid is left unfilled, so nothing follows the last bar.
            Assert.Equal("U50404TN2010PTC1|Renewal|", string.Join("|", answer["result"]["Obj"]["globalcin"], answer["result"]["Obj"]["renewtype"], answer["result"]["Obj"]["cityid"]));
        }

        [Fact]
        public async Task MbcRenewalOfAnUnknownContactLeavesThePayloadAsItWas()
        {
            // Contact 999 matches nothing. The answer is still a success with the payload
            // unchanged: no renew type, and the lead id stays 31.
            var answer = await RunExampleAsync("mbc-renewal", r => r["payload"]["contactid"] = 999);

            Assert.Equal("Success", (string)answer["status"]);
            Assert.Null(answer["result"]["Obj"]["renewtype"]);
            Assert.Equal("31", (string)answer["result"]["Obj"]["mbcmccmtcleadid"]);
        }

        [Fact]
        public async Task MbcOfferLinkingLinksInTheOwnersTenantAndRecordsTheOfferContact()
        {
            var answer = await RunExampleAsync("mbc-offer-linking");

            Assert.Equal("Offer Linking Successfully", (string)answer["message"]);
            // The owner's tenant, 2, holds the new offer contact with status 1.
            var ownersId = Scalar(2, "SELECT offercontactid FROM bizgazetransact_offercontacts WHERE offerid = 5 AND organizationid = 501 AND statusid = 1");
            // Tenant 1 records the same offer contact id, with owner 2 and its own tenant id, so
            // both sides refer to one contact.
            Assert.Equal(ownersId, Scalar(1, "SELECT offercontactid FROM bizgazetransact_offercontacts WHERE offerid = 5 AND organizationid = 501 AND ownerid = 2 AND tenantid = 1"));
            // Offer 6's row in tenant 2 reads status 2.
            Assert.Equal(2L, Scalar(2, "SELECT statusid FROM bizgazetransact_offercontacts WHERE offerid = 6"));
        }

        [Theory]
        [InlineData(6, "Offer Already Exists")]
        [InlineData(7, "Generate Identity failed for Tenant - 9")]
        public async Task MbcOfferLinkingOfALinkedOfferOrAnUnknownOwnerIsRefused(long offerId, string message)
        {
            // Offer 6 is already linked, and offer 7's owner is tenant 9, for which no identity
            // can be made.
            var answer = await RunExampleAsync("mbc-offer-linking", r => r["payload"]["offerid"] = offerId);

            Assert.Equal("Error", (string)answer["status"]);
            Assert.Equal(message, (string)answer["message"]);
            // Neither refusal writes an offer contact in tenant 1.
            Assert.Equal(0L, Scalar(1, "SELECT count(*) FROM bizgazetransact_offercontacts"));
        }

        [Fact]
        public async Task MbcCsvDocumentsSavesTheLeadsCsvAsItsDocument()
        {
            // The lead name holds a comma, so the CSV has to quote that field.
            var answer = await RunExampleAsync("mbc-csv-documents", sql: "UPDATE bizgazemobil_mbcmccmtcleads SET leadname = 'Speed Motors, MBC';");

            Assert.Equal("Success", (string)answer["status"]);
            Assert.Equal(31L, Scalar(1, "SELECT refid FROM unibase_documents WHERE documentname = 'MBCMCC Document Details'"));
            var path = (string)Scalar(1, "SELECT documentfilepath FROM unibase_documentfiles");
            // The path's leading '~' and '/' characters are trimmed before it is joined to the
            // data folder. The name appears quoted in the file.
            Assert.Contains("\"Speed Motors, MBC\"", File.ReadAllText(Path.Combine(UnibaseData.DataFolder, path.TrimStart('~', '/'))));
        }

        [Fact]
        public async Task MbcCsvDocumentsOfAnotherVersionSavesNoDocument()
        {
            // A versionguid that does not match the lead's version leaves the action without a
            // lead, and no document is saved.
            await RunExampleAsync("mbc-csv-documents", r => r["docParameters"][0]["parameters"]["versionguid"] = "lead-old");

            Assert.Equal(0L, Scalar(1, "SELECT count(*) FROM unibase_documents"));
        }

        [Fact]
        public async Task MbcLeadSaveCopiesTheLeadAndItsProductsWithSecondaryIds()
        {
            var answer = await RunExampleAsync("mbc-lead-save");

            Assert.Equal("Success", (string)answer["status"]);
            // The copied lead carries the other side's city, state, district, stage and app ids,
            // with owner 1.
            Assert.Equal("1400 14 140 200 20 1", Scalar(1, "SELECT cityid || ' ' || stateid || ' ' || districtid || ' ' || stageid || ' ' || installedappid || ' ' || ownerid " +
                "FROM bizgazemobil_mbcmccmtcleads WHERE mbcmccmtcleadid = 31", true));
            // The product row is copied with product 177.
            Assert.Equal(177L, Scalar(1, "SELECT productid FROM bizgazemobil_mbcmccmtcleadproducts WHERE mbcmccmtcleadproductid = 3", true));
        }

        [Theory]
        [InlineData("globalcin", "CIN2", "No Data Found")]
        [InlineData("secondary", null, "City,State,District does not match")]
        [InlineData("productid", 78, "Product Data Not Found")]
        [InlineData("productid", 79, "No Data Found")]
        [InlineData("installedappid", 11, "Installedapp does not match")]
        [InlineData("stageid", 102, "Stage does not matched")]
        public async Task MbcLeadSaveAnswersEachMismatchAndSavesNothing(string field, object value, string message)
        {
            // Each case changes one thing in the example and expects its own message. The extra
            // SQL seeds stage 102, 'Closed', on app 10, which the stageid case points at.
            var answer = await RunExampleAsync("mbc-lead-save", r =>
            {
                // 'secondary' is not a field: it drops the example's second SQL statement, so the
                // other side has no city, state or district to match.
                if (field == "secondary")
                    ((JArray)r["sql"])[1].Remove();
                else
                    r["docParameters"][field == "productid" ? 1 : 0]["parameters"][field] = JToken.FromObject(value);
            }, "INSERT INTO unibase_stagestatus (stagestatusid, refstatusid, stagestatusname) VALUES (3, 3, 'Closed');" +
                "INSERT INTO unibase_stages (stageid, stagename, stagestatusid, installedappid) VALUES (102, 'Closed', 3, 10);");

            Assert.Equal("Error", (string)answer["status"]);
            Assert.Equal(message, (string)answer["message"]);
            // No case leaves a lead saved.
            Assert.Equal(0L, Scalar(1, "SELECT count(*) FROM bizgazemobil_mbcmccmtcleads", true));
        }

        [Fact]
        public async Task MbcSecondaryDocumentsCopiesTheDocumentsAndTheirFiles()
        {
            var answer = await RunExampleAsync("mbc-secondary-documents");

            Assert.Equal("Success", (string)answer["status"]);
            // The document is copied as id 4 and pointed at lead 31.
            Assert.Equal(31L, Scalar(1, "SELECT refid FROM unibase_documents WHERE documentid = 4", true));
            var path = (string)Scalar(1, "SELECT documentfilepath FROM unibase_documentfiles WHERE documentid = 4", true);
            // The copied file holds the source file's exact text.
            Assert.Equal("GST certificate of Speed Motors\n", File.ReadAllText(Path.Combine(UnibaseData.DataFolder, path.TrimStart('~', '/'))));
        }

        [Fact]
        public async Task MbcSecondaryDocumentsOfALeadWithoutDocumentsCopiesNothing()
        {
            // Lead 32 has no documents, so nothing is copied.
            await RunExampleAsync("mbc-secondary-documents", r => r["payload"]["mbcmccmtcleadid"] = 32);

            Assert.Equal(0L, Scalar(1, "SELECT count(*) FROM unibase_documents", true));
        }

        [Fact]
        public async Task LeadRenewalSetsTheLeadToDraftOnBothSidesWithoutLoopingAndRenewsTheAgreement()
        {
            var answer = await RunExampleAsync("lead-renewal");

            Assert.Equal("Success", (string)answer["status"]);
            // Tenant 1's lead is set to stage 100.
            Assert.Equal(100L, Scalar(1, "SELECT stageid FROM bizgazemobil_mbcmccmtcleads"));
            // The other side's lead is at stage 200 and its agreement start and end dates are
            // renewed.
            Assert.Equal("200 2026-04-01 2027-03-31", Scalar(1, "SELECT stageid || ' ' || agreementstartdate || ' ' || agreementenddate FROM bizgazemobil_mbcmccmtcleads", true));
            // Both recorded stage changes carry stoploop 1, so neither side's change triggers the
            // other again.
            Assert.Equal(1L, Scalar(1, "SELECT stoploop FROM unibase_stagechanges WHERE oldstageid = 101"));
            Assert.Equal(1L, Scalar(1, "SELECT stoploop FROM unibase_stagechanges WHERE oldstageid = 201", true));
        }

        [Theory]
        [InlineData(false, "stage changed Successfully", 100L)]
        [InlineData(true, "Action Was Disabled By Stop Loop", 101L)]
        public async Task MbcSecondaryStageChangeMovesThePrimaryLeadToTheStageOfTheSameStatusUnlessStopLoop(bool stopLoop, string message, long stageId)
        {
            // Without stopLoop, the primary lead moves from 101 to 100, the stage with the same
            // status. With it, the action is skipped and the lead stays at 101.
            var answer = await RunExampleAsync("mbc-secondary-stage-change", r => r["stopLoop"] = stopLoop);

            Assert.Equal(message, (string)answer["message"]);
            Assert.Equal(stageId, Scalar(1, "SELECT stageid FROM bizgazemobil_mbcmccmtcleads"));
        }

        [Fact]
        public async Task MbcSecondaryStageChangeOfALeadThePrimaryDoesNotHoldFails()
        {
            // With the leads deleted, the primary side has no record to move.
            var answer = await RunExampleAsync("mbc-secondary-stage-change", sql: "DELETE FROM bizgazemobil_mbcmccmtcleads;");

            Assert.Equal("Error|Record not found", answer["status"] + "|" + answer["message"]);
        }
    }
}
