using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Dramedex.Tests
{
    public class L360OrganizationTests : TestData
    {
        [Fact]
        public async Task OrganizationPreFillsPhoneNameStageAndTheContactsNumbersAndEmails()
        {
            var answer = await RunExampleAsync("l360-organization-pre");

            var payload = answer["payload"];
            Assert.Equal("Success", (string)answer["status"]);
            Assert.Equal("+91 40 1111", (string)payload["organizationphone"]);
            Assert.Equal("Acme Lubes", (string)payload["customername"]);
            Assert.Equal(42L, (long)payload["stageid"]);
            Assert.Equal(new[] { "+91 98 3333", "+91 98 2222" }, payload["insert_bizgazecrm_contactnumbers"].Select(x => (string)x["phonenumber"]));
            Assert.NotEmpty((JArray)payload["insert_bizgazecrm_contactemails"]);
        }

        [Fact]
        public async Task OrganizationPreLeavesAnUnknownStageNameAsItIs()
        {
            var answer = await RunExampleAsync("l360-organization-pre", r => r["payload"]["stageid"] = "No such stage");

            Assert.Equal("No such stage", (string)answer["payload"]["stageid"]);
        }

        [Fact]
        public async Task OrganizationPreOfAWarmSaleMarksTheContactVerifiedAndEnrolsItInFifteenDays()
        {
            await RunExampleAsync("l360-organization-pre", r => r["payload"]["checkdemoorreplacement"] = 1, "INSERT INTO contacts_4 (contactid) VALUES (10);");

            Assert.Equal("1|1|1|M|1", Scalar(1, "SELECT verificationstatus || '|' || isotpverified || '|' || ismobiledevice || '|' || saleenrolledsource || '|' || enabletext FROM contacts_4 WHERE contactid = 10"));
            Assert.Equal(DateTime.Now.AddDays(15).Date, DateTime.Parse((string)Scalar(1, "SELECT osenrolldate FROM contacts_4 WHERE contactid = 10")).Date);
        }

        [Fact]
        public async Task OrganizationPreTakesTheFirstPostedOrganizationAsThePreviousOne()
        {
            var answer = await RunExampleAsync("l360-organization-pre", r => r["payload"]["insert_bizgazecrm_organizations"] = JArray.Parse("[{ \"organizationid\": 299 }, { \"organizationid\": 300 }]"));

            Assert.Equal(299L, (long)answer["payload"]["previousorganizationid"]);
            Assert.Equal(new[] { 300L }, answer["payload"]["insert_bizgazecrm_organizations"].Select(x => (long)x["organizationid"]));
        }

        [Fact]
        public async Task OrganizationPostAddsTagsAndFollowers()
        {
            var answer = await RunExampleAsync("l360-organization-post");

            Assert.Equal("Organization created successfully", (string)answer["message"]);
            Assert.Equal("Employee One", (string)answer["result"]["Obj"]["Employee"]);
            Assert.Single((JArray)answer["result"]["Obj"]["tags"]);
            Assert.Single((JArray)answer["result"]["Obj"]["followers"]);
        }

        [Fact]
        public async Task OrganizationPostOfAnUnknownEmployeeFails()
        {
            var answer = await RunExampleAsync("l360-organization-post", r => r["payload"]["Employee"] = "99");

            Assert.NotEqual("Success", (string)answer["status"]);
            Assert.Equal("Invalid contact 99", (string)answer["message"]);
        }

        private const string TransitActions = "SELECT evaluatetransitactions FROM dramedex_opportunitydetails WHERE objectkey = 50";

        [Fact]
        public async Task OpportunityCancellationRequestsTheRefundOfEachEmi()
        {
            var answer = await RunExampleAsync("l360-opportunity");

            Assert.Equal("Success", (string)answer["status"]);
            Assert.All(answer["result"]["Obj"]["EMIItems"], x => Assert.Equal("Refund Requested", (string)x["Status"]));
            Assert.Equal("[\"ReviewAction\",\"ClientModificationAction\"]", Scalar(1, TransitActions));
        }

        [Fact]
        public async Task OpportunityCancellationOfARefurbishedItemWithoutTransitActionsAddsTheClientModification()
        {
            var answer = await RunExampleAsync("l360-opportunity", sql: "UPDATE dramedex_opportunitydetails SET evaluatetransitactions = '';");

            Assert.Equal("Success", (string)answer["status"]);
            Assert.Equal("[\"ClientModificationAction\"]", Scalar(1, TransitActions));
        }

        [Fact]
        public async Task OpportunityCancellationWithoutWithdrawOrDepositFails()
        {
            var answer = await RunExampleAsync("l360-opportunity", sql: "DELETE FROM dramedex_opportunitytransactions WHERE transactiontype = 1;");

            Assert.NotEqual("Success", (string)answer["status"]);
            Assert.Equal("There is No Withdraw/Deposit", (string)answer["message"]);
        }
    }
}
