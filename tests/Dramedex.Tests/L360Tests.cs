/*
 * Checks the L360 integration actions by the requests they record in unibase_integrationrequests,
 * read back as service code plus payload. Lead source and Dramedex Serv creation must record on
 * the distributor's tenant 21 and nothing on the caller's tenant 1. The payload action records an
 * l360_updatelead request on tenant 1, and its JSON array is parsed and compared field by field.
 * UpdateOpportunityAsync seeds its own tenant 1 data and calls L360OpportunityPreActionProvider.Do
 * directly. This lets the opportunity tests change one payload field at a time and read back the
 * opportunity, its items and the lead segments.
 */
using System.Dynamic;
using System.Threading.Tasks;
using Dramedex.Host;
using Dramedex.Providers.ActionProviders;
using Newtonsoft.Json.Linq;
using Unibase.Platform.Forms.Providers;
using Xunit;

namespace Dramedex.Tests
{
    public class L360Tests : TestData
    {
        /// <summary>
        /// Gives the service code, a space and the payload of the recorded request. The tests read
        /// a null result as no request recorded.
        /// </summary>
        private const string Recorded = "SELECT servicecode || ' ' || payload FROM unibase_integrationrequests";

        [Theory]
        [InlineData("l360-create-lead-source", "organizations_createleads {\"distributoraccountid\":\"DA-77\",\"leadid\":\"L360-9\"")]
        [InlineData("l360-create-dramedexserv", "mobilservplan_mobilservplan {\"distributoraccountid\":\"DA-77\",\"accountid\":\"501\",\"contactid\":501,")]
        public async Task CreateLeadSourceAndDramedexServSendThePayloadToTheDistributorsTenant(string example, string recorded)
        {
            var answer = await RunExampleAsync(example);

            // The success message starts with the distributor's name.
            Assert.Equal("Sri Lubes - Request Executed Successfully", (string)answer["message"]);
            // StartsWith checks only the service code and the opening payload fields, distributor
            // account DA-77 and the lead or account ids, so later fields may vary.
            Assert.StartsWith(recorded, (string)Scalar(21, Recorded));
            // The caller's tenant 1 records nothing.
            Assert.Null(Scalar(1, Recorded));
        }

        [Theory]
        [InlineData("l360-create-lead-source")]
        [InlineData("l360-create-dramedexserv")]
        public async Task CreateLeadSourceAndDramedexServOfAnUnknownDistributorOrTenantSendNothing(string example)
        {
            // Moving the example's second SQL block to tenant 22 leaves tenant 21 without its
            // data, so building an identity for tenant 21 fails.
            var noTenant = await RunExampleAsync(example, r => r["sql"][1]["tenant"] = 22);
            // DA-78 matches no distributor account.
            var unknown = await RunExampleAsync(example, r => r["payload"]["distributoraccountid"] = "DA-78");

            Assert.Equal("Please Enter Valid SourceName Or DistributorAccountId", (string)unknown["message"]);
            Assert.Equal("Generate Identity failed for Tenant - 21", (string)noTenant["message"]);
            // Tenant 22, which now holds that data, records nothing either.
            Assert.Null(Scalar(22, Recorded));
        }

        [Fact]
        public async Task PayLoadSendsTheLeadWithItsDefaultContactAndAddress()
        {
            var answer = await RunExampleAsync("l360-payload");

            Assert.Equal("Success", (string)answer["status"]);
            // The recorded text is l360_updatelead, a space and a JSON array. The prefix is cut
            // off and the first lead is parsed.
            var payload = JArray.Parse(((string)Scalar(1, Recorded)).Substring("l360_updatelead ".Length))[0];
            // The address fields come from the lead's default address, and the country is sent
            // along with city and state.
            Assert.Equal("Hyderabad|Telangana|India|1 Ring Road|500001", string.Join("|", payload["city"], payload["stateProvince"], payload["country"], payload["street"], payload["postalCode"]));
            // The lead carries the company, its L360 lead id, the contact's first name, the
            // status, the distributor account and the engineer's email.
            Assert.Equal("Sri Lubes Fleet|L360-9|Asha|Open|77|ravi@srilubes.in", string.Join("|", payload["company"], payload["leadId"], payload["firstName"], payload["status"], payload["distributorAccountId"], payload["distributorLubeEngineerEmail"]));
            // Phone, mobile, email and description come from the default contact.
            Assert.Equal("040-555|98480|asha@fleet.in|Fleet of 40 trucks", string.Join("|", payload["phone"], payload["mobilePhone"], payload["email"], payload["description"]));
        }

        [Theory]
        [InlineData("Secunderabad,Hyderabad,Telangana", null, "Secunderabad|Telangana|India|2 Park Lane|500003|98480")]
        [InlineData("Secunderabad", "DELETE FROM bizgazecrm_contactnumbers WHERE contactid = 201;", "Secunderabad||India|2 Park Lane|500003|")]
        public async Task PayLoadTakesTheFormsCityAndStateAndSendsWhatIsMissingEmpty(string city, string sql, string expected)
        {
            await RunExampleAsync("l360-payload", r =>
            {
                // The form's city entry replaces the stored address. A comma list is split, and
                // for example "Secunderabad,Hyderabad,Telangana" sends Secunderabad as city and
                // Telangana as state.
                r["payload"]["cityid"] = 2;
                r["payload"]["cityid_addresscity"] = city;
                r["payload"]["addressline1"] = "2 Park Lane";
                r["payload"]["zipcode"] = "500003";
            }, sql);

            var payload = JArray.Parse(((string)Scalar(1, Recorded)).Substring("l360_updatelead ".Length))[0];
            // A single city part leaves the state empty, and deleting contact 201's numbers
            // empties mobilePhone. Both are still sent as empty fields, while the country stays
            // India.
            Assert.Equal(expected, string.Join("|", payload["city"], payload["stateProvince"], payload["country"], payload["street"], payload["postalCode"], payload["mobilePhone"]));
        }

        [Fact]
        public async Task PayLoadWithoutLeadIdOrStateOrOfAnotherLeadSendsNothing()
        {
            // An empty leadid stops the action with this message before anything is recorded.
            var noLead = await RunExampleAsync("l360-payload", r => r["payload"]["leadid"] = "");
            Assert.Equal("lead is mandatory", (string)noLead["message"]);
            Assert.Null(Scalar(1, Recorded));

            // Setting every address's cityid to 0 leaves no state, which the action requires.
            var noState = await RunExampleAsync("l360-payload", r => AddSql(r, 1, "UPDATE bizgazecrm_contactaddress SET cityid = 0;"));
            Assert.Equal("StateProvince is Required", (string)noState["message"]);
            Assert.Null(Scalar(1, Recorded));

            // A lead whose isfroml360 is 0 and an unknown contact 299 both answer Success but
            // record nothing.
            var notL360 = await RunExampleAsync("l360-payload", r => AddSql(r, 1, "UPDATE mobilcrm_leadinformation SET isfroml360 = 0;"));
            var unknown = await RunExampleAsync("l360-payload", r => r["payload"]["contactid"] = 299);
            Assert.Equal("Success|Success", notL360["status"] + "|" + unknown["status"]);
            Assert.Null(Scalar(1, Recorded));
        }

        // 8b: L360OpportunityPreActionProvider.Do, a public call (no action name) on an opportunity of organization 200.
        private async Task<string> UpdateOpportunityAsync(string sql, System.Action<JObject> change = null)
        {
            // Seeds form 70 for opportunities with its item document, form 72 for lead
            // segmentation, stage 4 Negotiation, opportunity 50 of organization 200, and the
            // segment, sector, size and type lookups the payload names. It also adds item 80 (pack
            // 5, lob 9), item 81 (pack 1, lob 10) and item row 90, then appends each test's SQL.
            var request = Tenant(1,
                "INSERT INTO unibase_forms (formid, tablename, pkcolumn) VALUES (70, 'bizgazetransact_opportunities', 'opportunityid');" +
                "INSERT INTO unibase_forms (formid, uniqueid, tablename, pkcolumn) VALUES (72, 'Bizgaze_Platform_Crm_Marketing_Segmentation_Create_Marketing_Segmentation', 'mobilcrm_leadinformation', 'mobilleadid');" +
                "INSERT INTO unibase_formdocuments (formid, propertyname, tablename, pkcolumn, parentcolumn) VALUES (70, 'OpportunityItems', 'bizgazetransact_opportunityitems', 'opportunityitemid', 'opportunityid');" +
                "INSERT INTO unibase_stagestatus (stagestatusid, stagestatusname) VALUES (1, 'Active');" +
                "INSERT INTO unibase_stages (stageid, stagename, stagestatusid, installedappid) VALUES (4, 'Negotiation', 1, 15);" +
                "INSERT INTO bizgazetransact_opportunities (opportunityid, opportunityno, organizationid, lobid, formid, installedappid) VALUES (50, 'OPP-1', 200, 9, 70, 15);" +
                "INSERT INTO mobilcases_customersegment VALUES (1, 'Industrial');" +
                "INSERT INTO mobilcases_sectorchannel VALUES (2, 1, 'Mining');" +
                "INSERT INTO mobilcases_sizebuyer VALUES (3, 2, 'Large');" +
                "INSERT INTO bizgazetransact_opportunitytypes VALUES (4, 'New Business');" +
                "INSERT INTO bizgazetransact_items (itemid, sku, packsize, lobid) VALUES (80, 'SKU-80', 5, 9), (81, 'SKU-81', 1, 10);" +
                "INSERT INTO bizgazetransact_opportunityitems (opportunityitemid, opportunityid, itemid, unitprice) VALUES (90, 50, 80, 100);" + sql);
            // The payload names each lookup by text and gives the items as a JSON string. Flagship
            // 100 plus premium 50 stays under the estimate of 1000.
            var payload = JObject.Parse(@"{ ""isintegration"": true, ""opportunityno"": ""OPP-1"", ""customersegment"": ""Industrial"", ""sectorchannel"": ""Mining"",
                ""size"": ""Large"", ""opportunitytype"": ""New Business"", ""stage"": ""Negotiation"", ""opportunityname"": ""Mining fleet"", ""description"": ""40 trucks"",
                ""flagshipvolume"": 100, ""premiumvolume"": 50, ""standardvolume"": 0, ""oemvolume"": 0, ""greasevolume"": 0, ""estimatedyearlyconsumpton"": 1000,
                ""expectedclosedate"": ""2025-03-31"", ""opportunityitems"": ""[{\""ProductCode\"": \""SKU-80\"", \""Quantity\"": 30}]"" }");
            // The change is applied before the payload is turned into a plain ExpandoObject for
            // the provider.
            change?.Invoke(payload);
            // Do is called with no action name, and only the answer's message is returned.
            var response = await new L360OpportunityPreActionProvider().Do(request, new FormActionProviderObject { RequestObject = (ExpandoObject)HostRunner.ToPlain(payload) });
            return response.Message;
        }

        [Fact]
        public async Task DoUpdatesTheOpportunityAndItsLeadsSegmentsFromTheL360Payload()
        {
            // Lead 200 already exists for organization 200, so its segments are updated on that
            // row.
            Assert.Equal("success", await UpdateOpportunityAsync("INSERT INTO mobilcrm_leadinformation (mobilleadid, leadid, contactid) VALUES (200, '200', 200);"));

            // The stage and type names both resolve to id 4, and closedate takes the expected
            // close date.
            Assert.Equal("4|4|Mining fleet|40 trucks|100.0|50.0|1000.0|2025-03-31", Scalar(1, "SELECT stageid || '|' || opportunitytype || '|' || opportunityname || '|' || description || '|' || flagshipvolume || '|' || premiumvolume || '|' || estimatedyearlyconsumpton || '|' || closedate FROM bizgazetransact_opportunities"));
            // Quantity 30 of SKU-80, pack size 5, gives 6 packs and, at a unit price of 100, a row
            // total of 3000. Row 90 is updated in place.
            Assert.Equal("90|80|6.0|30.0|3000.0", Scalar(1, "SELECT opportunityitemid || '|' || itemid || '|' || packs || '|' || quantity || '|' || rowtotal FROM bizgazetransact_opportunityitems WHERE opportunityid = 50"));
            // Industrial, Mining and Large resolve to 1, 2 and 3, and with no sub sector posted,
            // that id is 0.
            Assert.Equal("1|2|3|0", Scalar(1, "SELECT customersegmentid || '|' || sectorchannelid || '|' || sizebuyerid || '|' || subsectorsubchannelid FROM mobilcrm_leadinformation"));
        }

        [Fact]
        public async Task DoSavesTheSegmentationOfAnOrganizationWithoutLead()
        {
            // With no lead row, the segmentation is saved on a new lead for contact 200.
            Assert.Equal("success", await UpdateOpportunityAsync(""));

            Assert.Equal("200|1|2|3", Scalar(1, "SELECT contactid || '|' || customersegmentid || '|' || sectorchannelid || '|' || sizebuyerid FROM mobilcrm_leadinformation"));
            Assert.Equal(4L, Scalar(1, "SELECT stageid FROM bizgazetransact_opportunities"));
        }

        [Theory]
        [InlineData("opportunityno", "", "opportunityno can't be empty")]
        [InlineData("opportunityno", "OPP-2", "OPP-2 - Opportunity Not Found")]
        [InlineData("premiumvolume", 901, "Volume's must be less then Estimated Yearly Consumpton - 1000")]
        [InlineData("customersegment", "", "Customer Segment can't be empty")]
        [InlineData("sectorchannel", "Marine", "Sector Channel not found")]
        [InlineData("opportunitytype", "Renewal", "OpportunityType not found")]
        [InlineData("stage", "Won", "Won Stage Not Found")]
        [InlineData("opportunityitems", "[{\"productcode\": \"SKU-82\"}]", "Item with SKU SKU-82 not found")]
        [InlineData("opportunityitems", "[{\"productcode\": \"SKU-80\"}, {\"productcode\": \"SKU-81\"}]", "Items are from multiple Lobs")]
        public async Task DoAnswersAnEmptyOrUnknownValueAndLeavesTheOpportunity(string field, object value, string message)
        {
            // Each case changes one field and checks the message. Premium 901 plus flagship 100
            // comes to more than 1000, and SKU-80 (lob 9) with SKU-81 (lob 10) mixes lobs.
            Assert.Equal(message, await UpdateOpportunityAsync("", p => p[field] = JToken.FromObject(value)));

            // stageid stays 0, so nothing of the opportunity is saved when a value fails.
            Assert.Equal(0L, Scalar(1, "SELECT stageid FROM bizgazetransact_opportunities"));
        }

        /// <summary>
        /// Moving the opportunity to form 71, which has no form row, or blanking form 72's table
        /// both answer Form not found.
        /// </summary>
        [Theory]
        [InlineData("UPDATE bizgazetransact_opportunities SET formid = 71;")]
        [InlineData("UPDATE unibase_forms SET tablename = '' WHERE formid = 72;")]
        public async Task DoAnswersAFormThatFailsToSave(string sql) =>
            Assert.Equal("Form not found", await UpdateOpportunityAsync(sql));
    }
}
