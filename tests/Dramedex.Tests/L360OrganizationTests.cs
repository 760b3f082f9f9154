/*
 * Covers the L360 organization pre-save and post-save examples and an opportunity cancellation
 * example, each run from its recorded request with small changes to the payload or extra SQL. Most
 * tests read the answer's payload or result, and where the action writes to tables, Scalar reads
 * tenant 1 afterwards. One test rebuilds the post request from the example's request.json. This
 * lets the organization document be given the edit statement and an existing id, and then calls
 * L360OrganizationActionProvider directly.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dramedex.Host;
using Dramedex.Providers.ActionProviders;
using Newtonsoft.Json.Linq;
using Unibase.Data;
using Unibase.Platform.Data;
using Unibase.Platform.Forms.Providers;
using Unibase.Platform.Forms.Requests;
using Unibase.Platform.Services;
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
            // stageid arrives as a stage name and comes back as the id it names, 42.
            Assert.Equal(42L, (long)payload["stageid"]);
            // Comparing the numbers as a sequence checks their order as well as their values.
            Assert.Equal(new[] { "+91 98 3333", "+91 98 2222" }, payload["insert_bizgazecrm_contactnumbers"].Select(x => (string)x["phonenumber"]));
            Assert.NotEmpty((JArray)payload["insert_bizgazecrm_contactemails"]);
        }

        [Fact]
        public async Task OrganizationPreLeavesAnUnknownStageNameAsItIs()
        {
            // A name that matches no stage is left in stageid unchanged, neither cleared nor
            // rejected.
            var answer = await RunExampleAsync("l360-organization-pre", r => r["payload"]["stageid"] = "No such stage");

            Assert.Equal("No such stage", (string)answer["payload"]["stageid"]);
        }

        [Fact]
        public async Task OrganizationPreOfAWarmSaleMarksTheContactVerifiedAndEnrolsItInFifteenDays()
        {
            // A checkdemoorreplacement value of 1 marks a warm sale. Contact 10 is seeded in
            // contacts_4 so the action has a row to update.
            await RunExampleAsync("l360-organization-pre", r => r["payload"]["checkdemoorreplacement"] = 1, "INSERT INTO contacts_4 (contactid) VALUES (10);");

            // The verification, OTP, mobile device and text flags are all 1, and the enrol source
            // is M.
            Assert.Equal("1|1|1|M|1", Scalar(1, "SELECT verificationstatus || '|' || isotpverified || '|' || ismobiledevice || '|' || saleenrolledsource || '|' || enabletext FROM contacts_4 WHERE contactid = 10"));
            // The enrol date lies fifteen days after the run. Only the date parts are compared, so
            // the time of day does not matter.
            Assert.Equal(DateTime.Now.AddDays(15).Date, DateTime.Parse((string)Scalar(1, "SELECT osenrolldate FROM contacts_4 WHERE contactid = 10")).Date);
        }

        [Fact]
        public async Task OrganizationPreWritesTheLeadDataExtensionAsJson()
        {
            // The SPLChange instant application for record 10 supplies the special SQL, and the
            // serviceid and attemptorderid columns it returns make up the extension.
            await RunExampleAsync("l360-organization-pre", sql: "INSERT INTO org_4 (organizationid) VALUES (10);" +
                "INSERT INTO unibase_instantapplications (installedappid, actionname, recordid, specialsql) VALUES (4, 'SPLChange', 10, 'SELECT o.*, ''SRV-1'' AS serviceid, 7 AS attemptorderid FROM org_4 o WHERE organizationid = @recordid');");

            // The extension text is compared exactly, spacing included, with attemptorderid 7
            // written as the string "7".
            Assert.Equal("{\"serviceid\": \"SRV-1\", \"attemptorderid\":\"7\"}", Scalar(1, "SELECT extension FROM org_4"));
        }

        [Fact]
        public async Task OrganizationPreFromAMobileHoldsOnlyTheFormsSchedule()
        {
            // Clearing the workflow schedule, approval and sale fields and setting devicetype to
            // android makes this a mobile request that names only schedule 2.
            var answer = await RunExampleAsync("l360-organization-pre", r =>
            {
                foreach (var field in new[] { "stagescheduleworkflowscheduleid", "stagescheduleapprovalworkflowid", "saleid" })
                    r["payload"][field] = null;
                r["payload"]["devicetype"] = "android";
                r["payload"]["stagescheduleid"] = 2;
            }, "INSERT INTO stages_actschedule_4 (stagescheduleid, stageid, formid, schedulestatus, scheduletable) VALUES (1, 42, 183, 2, 'bizgazepaybacks_sales'), (2, 42, 183, 2, 'bizgazepaybacks_sales');");

            Assert.Equal("Success", (string)answer["status"]);
            // Schedule 2 moves from status 2 to 3, while schedule 1 of the same stage and form
            // stays at 2.
            Assert.Equal("1:2 2:3", Scalar(1, "SELECT group_concat(stagescheduleid || ':' || schedulestatus, ' ') FROM stages_actschedule_4"));
        }

        [Fact]
        public async Task OrganizationPreTakesTheFirstPostedOrganizationAsThePreviousOne()
        {
            var answer = await RunExampleAsync("l360-organization-pre", r => r["payload"]["insert_bizgazecrm_organizations"] = JArray.Parse("[{ \"organizationid\": 299 }, { \"organizationid\": 300 }]"));

            // The first posted organization, 299, becomes previousorganizationid and is removed
            // from the list, leaving only 300.
            Assert.Equal(299L, (long)answer["payload"]["previousorganizationid"]);
            Assert.Equal(new[] { 300L }, answer["payload"]["insert_bizgazecrm_organizations"].Select(x => (long)x["organizationid"]));
        }

        [Fact]
        public async Task OrganizationPostAddsTagsAndFollowers()
        {
            var answer = await RunExampleAsync("l360-organization-post");

            Assert.Equal("Organization created successfully", (string)answer["message"]);
            // Employee is posted as a contact id and comes back as that contact's name. The
            // unknown-employee test below fails on the same field.
            Assert.Equal("Employee One", (string)answer["result"]["Obj"]["Employee"]);
            Assert.Single((JArray)answer["result"]["Obj"]["tags"]);
            Assert.Single((JArray)answer["result"]["Obj"]["followers"]);
            // The added follower is not a centre one and is stored under username 8.
            Assert.Equal("8", Scalar(1, "SELECT username FROM unibase_followers WHERE iscentre = 0"));
        }

        [Fact]
        public async Task OrganizationPostForAUserWithoutEmail()
        {
            // User visitor has no email, and the organization is still created.
            var answer = await RunExampleAsync("l360-organization-post", r => r["payload"]["User"] = "visitor");

            Assert.Equal("Organization created successfully", (string)answer["message"]);
        }

        [Fact]
        public async Task OrganizationPostOfAnEditAttachesTheLeadInformation()
        {
            // The example is run first for its tenant 1 data, which the direct call below uses.
            await RunExampleAsync("l360-organization-post");
            var example = JObject.Parse(File.ReadAllText(Path.Combine(ExamplesFolder, "l360-organization-post", "request.json")));
            // Each docParameters entry becomes a DocParameter whose parameters are turned into
            // plain values by HostRunner.ToPlain.
            var docParameters = example["docParameters"].Select(x => new DocParameter { DocType = (string)x["docType"], Parameters = (IDictionary<string, object>)HostRunner.ToPlain(x["parameters"]) }).ToList();
            // Document 4 is the organization. The OrganizationEdit statement makes the call an
            // edit, and the returned DocParameter is kept so its RequestObject can be read
            // afterwards.
            var organization = docParameters[4].SetStatementId("OrganizationEdit");
            var request = new ActionRequest { Identity = UnibaseData.LoadIdentity(1, false) };
            request.Parameters["DocParameters"] = docParameters;
            request.Parameters["AppCode"] = "2";
            // MakeService.Current is set to the same identity because the stub UserManager opens
            // its connection through it.
            MakeService.Current = request.Identity;

            // IdValue 10 is the existing organization that the edit applies to.
            var answer = await new L360OrganizationActionProvider().ExecuteAsync(request, new FormActionProviderObject
            {
                IdValue = 10L,
                RequestObject = (ExpandoObject)HostRunner.ToPlain(example["payload"]),
                DocParametersList = docParameters
            });

            Assert.Equal("Organization created successfully", answer.Message);
            // The edit adds L360OrganizationsLeadInformation to the organization's request object,
            // with the first entry's status set to New.
            Assert.Equal("New", (string)organization.RequestObject["L360OrganizationsLeadInformation"][0]["CurrentStatus"]);
        }

        [Fact]
        public async Task OrganizationPostOfAnUnknownEmployeeFails()
        {
            // Employee 99 matches no contact, so the post fails and the message names the id.
            var answer = await RunExampleAsync("l360-organization-post", r => r["payload"]["Employee"] = "99");

            Assert.NotEqual("Success", (string)answer["status"]);
            Assert.Equal("Invalid contact 99", (string)answer["message"]);
        }

        /// <summary>
        /// Opportunity detail 50 keeps its transit actions as a JSON array of action names.
        /// </summary>
        private const string TransitActions = "SELECT evaluatetransitactions FROM dramedex_opportunitydetails WHERE objectkey = 50";

        [Fact]
        public async Task OpportunityCancellationRequestsTheRefundOfEachEmi()
        {
            var answer = await RunExampleAsync("l360-opportunity");

            Assert.Equal("Success", (string)answer["status"]);
            // Cancelling marks every EMI item of the result as Refund Requested.
            Assert.All(answer["result"]["Obj"]["EMIItems"], x => Assert.Equal("Refund Requested", (string)x["Status"]));
            // ClientModificationAction is appended after the existing ReviewAction.
            Assert.Equal("[\"ReviewAction\",\"ClientModificationAction\"]", Scalar(1, TransitActions));
        }

        [Fact]
        public async Task OpportunityCancellationOfARefurbishedItemWithoutTransitActionsAddsTheClientModification()
        {
            // With the transit actions blank, the array written holds only
            // ClientModificationAction.
            var answer = await RunExampleAsync("l360-opportunity", sql: "UPDATE dramedex_opportunitydetails SET evaluatetransitactions = '';");

            Assert.Equal("Success", (string)answer["status"]);
            Assert.Equal("[\"ClientModificationAction\"]", Scalar(1, TransitActions));
        }

        [Fact]
        public async Task OpportunityCancellationWithoutWithdrawOrDepositFails()
        {
            // Deleting the type 1 transactions leaves the opportunity with no withdraw or deposit,
            // so the cancellation is refused.
            var answer = await RunExampleAsync("l360-opportunity", sql: "DELETE FROM dramedex_opportunitytransactions WHERE transactiontype = 1;");

            Assert.NotEqual("Success", (string)answer["status"]);
            Assert.Equal("There is No Withdraw/Deposit", (string)answer["message"]);
        }
    }
}
