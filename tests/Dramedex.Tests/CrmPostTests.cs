/*
 * Checks two post-save actions by running their recorded examples against a test database and
 * reading back the rows they leave: meeting invitations in mobilcommunications_invitepeople and
 * sales opportunities in bizgazetransact_opportunities. Each test may change the example's request
 * or add SQL before the run. It then compares the answer's message and one concatenated query
 * value. Each query constant joins a row's columns into one string, so a whole row, or a set of
 * rows, is compared in one assertion.
 */
using System.Threading.Tasks;
using Xunit;

namespace Dramedex.Tests
{
    public class CrmPostTests : TestData
    {
        /// <summary>
        /// Gives each invitation as id:meeting:contact:installedappid, with all rows joined by
        /// spaces. One string therefore covers the whole table.
        /// </summary>
        private const string Invitations = "SELECT group_concat(invitepeopleid || ':' || meetingid || ':' || contactid || ':' || installedappid, ' ') FROM mobilcommunications_invitepeople";

        [Fact]
        public async Task MeetingInvitePeopleReusesTheContactsInvitation()
        {
            var answer = await RunExampleAsync("meeting-invite-people");

            Assert.Equal("success", (string)answer["message"]);
            // A single row shows that invitation 3 is reused for contact 12 and no second row is
            // added.
            Assert.Equal("3:40:501:12", Scalar(1, Invitations));
        }

        [Fact]
        public async Task MeetingInvitePeopleSavesANewInvitationAndNoneForAnEmptyContact()
        {
            // Setting __Id to 0 makes the request a new one. Seeded row 3 keeps contact 0, and row
            // 4 is added for contact 12.
            await RunExampleAsync("meeting-invite-people", r => r["docParameters"][0]["parameters"]["__Id"] = 0);
            Assert.Equal("3:40:501:0 4:40:501:12", Scalar(1, Invitations));

            // Row 4 from the run above is gone, so each run starts again from the example's data.
            // A new request with an empty contact adds no invitation.
            await RunExampleAsync("meeting-invite-people", r =>
            {
                r["docParameters"][0]["parameters"]["__Id"] = 0;
                r["docParameters"][0]["parameters"]["contactid"] = "";
            });
            Assert.Equal("3:40:501:0", Scalar(1, Invitations));

            // An edit, which keeps the example's own __Id, still answers success with an empty
            // contact, and row 3 stays at contact 0.
            var edited = await RunExampleAsync("meeting-invite-people", r => r["docParameters"][0]["parameters"]["contactid"] = "");
            Assert.Equal("success", (string)edited["message"]);
            Assert.Equal("3:40:501:0", Scalar(1, Invitations));
        }

        /// <summary>
        /// Gives one opportunity as name|lead|organization|org contact|billing
        /// address|lob|company|branch|salesperson|type|estimate. A 0 marks an id left unset.
        /// </summary>
        private const string Opportunity = "SELECT opportunityname || '|' || leadid || '|' || organizationid || '|' || orgcontactid || '|' || billingaddressid || '|' || lobid || '|' || companyid || '|' || branchid || '|' || salespersonid || '|' || opportunitytype || '|' || estimatedyearlyconsumpton FROM bizgazetransact_opportunities";

        [Fact]
        public async Task ClosedConvertedLeadGetsASalesOpportunityForItsOrganization()
        {
            var answer = await RunExampleAsync("lead-sales-opportunity");

            Assert.Equal("success", (string)answer["message"]);
            // The opportunity is filed under organization 200, contact 201 and address 300, with
            // lead 0 and an estimate of 5000.0.
            Assert.Equal("Sales|0|200|201|300|9|2|6|7|4|5000.0", Scalar(1, Opportunity));
        }

        [Fact]
        public async Task LeadSalesOpportunityOfAnOrganizationInALeadStageIsTheLeads()
        {
            // With every stage status pointing at ref status 1, the organization counts as a lead.
            // Id 200 moves to the lead column, and organization and contact become 0.
            await RunExampleAsync("lead-sales-opportunity", r => AddSql(r, 1, "UPDATE unibase_stagestatus SET refstatusid = 1;"));

            Assert.Equal("Sales|200|0|0|300|9|2|6|7|4|5000.0", Scalar(1, Opportunity));
        }

        [Fact]
        public async Task LeadSalesOpportunityOfAnEmptyEstimateEstimatesNone()
        {
            // With a blank opportunitylistname no estimate row matches, so the opportunity is
            // still saved, with 0.0.
            var answer = await RunExampleAsync("lead-sales-opportunity", r => AddSql(r, 1, "UPDATE dramedex_opportunityestimatedyearlyconsumption SET opportunitylistname = '';"));

            Assert.Equal("success", (string)answer["message"]);
            Assert.Equal("Sales|0|200|201|300|9|2|6|7|4|0.0", Scalar(1, Opportunity));
        }

        [Fact]
        public async Task OtherLeadStatusGetsNoOpportunityAndAnUnknownStageAnError()
        {
            // Lead status 1 does not lead to an opportunity: the action answers success but saves
            // none.
            var open = await RunExampleAsync("lead-sales-opportunity", r => AddSql(r, 1, "UPDATE mobilcrm_leadinformation SET leadstatusid = 1;"));
            Assert.Equal("success", (string)open["message"]);
            Assert.Null(Scalar(1, Opportunity));

            // Stage 8 has no stage row, so the action stops with this message before saving.
            var unknown = await RunExampleAsync("lead-sales-opportunity", r => AddSql(r, 1, "UPDATE bizgazecrm_organizations SET stageid = 8;"));
            Assert.Equal("Stage not found", (string)unknown["message"]);
            Assert.Null(Scalar(1, Opportunity));
        }
    }
}
