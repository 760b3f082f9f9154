/*
 * Checks the row order of each Info type's query by seeding tenant 1 with rows in an order
 * different from the expected one and listing them through one SelectRequest. ListAsync runs the
 * request for a type and projects each item through a key, and xUnit compares the resulting arrays
 * element by element. Expected values are written as long or decimal literals because boxed values
 * of different types, such as 70 and 70L, are not equal.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Dramedex.Infos;
using Unibase.Platform.Data;
using Xunit;

namespace Dramedex.Tests
{
    // Every Info lists its rows through a SelectRequest, its query in its default order.
    public class InfoTests : TestData
    {
        /// <summary>
        /// The request is built once in the test and reused for every Info type, so every listing
        /// reads the same seeded tables.
        /// </summary>
        private SelectRequest _request;

        /// <summary>
        /// Runs the request mapped to T and projects each listed item through key, keeping the
        /// order the query returned.
        /// </summary>
        private async Task<object[]> ListAsync<T>(Func<T, object> key) where T : new() =>
            (await _request.ExecuteAsync<T>()).Items.Select(key).ToArray();

        [Fact]
        public async Task EveryInfoListsItsRowsInItsDefaultOrder()
        {
            // The rows are inserted against the expected order. For example, competitor rows 1 and
            // 2 hold 71 and 70, yet the listing must give 70 then 71.
            _request = SelectRequest.FromRequest(Tenant(1,
                "INSERT INTO bizgazecrm_contacts (contactid, contactname) VALUES (70, 'Shell'), (71, 'Castrol'), (5, 'Acme Motors');" +
                "INSERT INTO bizgazetransact_opportunities (opportunityid) VALUES (3);" +
                "INSERT INTO bizgazetransact_opportunitycompetitors (opportunitycompetitorid, opportunityid, competitorid) VALUES (1, 3, 71), (2, 3, 70);" +
                "INSERT INTO vw_bizgazetransact_dsroverallvolume (invoiceid, invoicedate) VALUES (1, '2026-03-01'), (2, '2026-01-01');" +
                "INSERT INTO vw_bizgaze_dramedex_syntheticvolume (invoiceid, journaldate) VALUES (1, '2026-03-01'), (2, '2026-01-01');" +
                "INSERT INTO bizgazemobil_dsrtargetconfiguration (dsrtargetconfigid, createddate) VALUES (1, '2026-01-01'), (2, '2026-03-01');" +
                "INSERT INTO bizgazemobil_dsrvolumesetting (dsrvolumesettingid, quarter) VALUES (2, 'Q2'), (1, 'Q1');" +
                "INSERT INTO bizgazemobil_invoiceandorderadoption (salespersonid, journaldate) VALUES (1, '2026-03-01'), (2, '2026-01-01');" +
                "INSERT INTO bizgazemobil_nbarangeselling (invoiceid, journaldate) VALUES (1, '2026-03-01'), (2, '2026-01-01');" +
                "INSERT INTO bizgazemobil_dsrtargetconfigsettings (dsrtargetconfigsettingid, slab) VALUES (1, 10), (2, 20);" +
                "INSERT INTO dramedex_opportunityleadstatus (leadstatusid, opportunitylistname) VALUES (4, 'Qualified');" +
                "INSERT INTO mobilcrm_leadinformation (mobilleadid, leadid, contactid, leadstatusid, mobilservaccounttypeid) VALUES (9, 'L-9', 5, 4, 3), (8, 'L-8', 5, 0, 3);" +
                "INSERT INTO bizgazecrm_organizations (organizationid) VALUES (5);" +
                "INSERT INTO bizgazecrm_mobilservplans (contactid, mobilservplanaccounttypeid) VALUES (5, 3);" +
                "INSERT INTO mobilservcrm_accounttypes (mobilservaccounttypeid, mobilservaccounttypename) VALUES (3, 'Fleet');" +
                "INSERT INTO bizgazemobil_mbcmccmtcleads (mbcmccmtcleadid, leadname) VALUES (6, 'B'), (5, 'A');"));

            Assert.Equal(new object[] { 70L, 71L }, await ListAsync<Competitor>(x => x.CompetitorId));
            // Item gives Shell, contact 70's name, so the competitor name is read from
            // bizgazecrm_contacts.
            Assert.Equal("Shell", (await _request.ExecuteAsync<Competitor>()).Item.CompetitorName);
            // Invoices come back as 2 then 1, the reverse of the order they were inserted in. The
            // two views and the target configuration that follow give the same result.
            Assert.Equal(new object[] { 2L, 1L }, await ListAsync<DSROverallVolume>(x => x.InvoiceId));
            Assert.Equal(new object[] { 2L, 1L }, await ListAsync<syntheticvolume>(x => x.InvoiceId));
            Assert.Equal(new object[] { 2L, 1L }, await ListAsync<DsrTargetConfigInfo>(x => x.DsrTargetConfigId));
            // Q1 is listed before Q2 even though Q2 was inserted first.
            Assert.Equal(new object[] { "Q1", "Q2" }, await ListAsync<DsrVolumeSetting>(x => x.Quarter));
            Assert.Equal(new object[] { 2L, 1L }, await ListAsync<InvoiceAndOrderAdoption>(x => x.SalespersonId));
            Assert.Equal(new object[] { 2L, 1L }, await ListAsync<NBARangeSelling>(x => x.InvoiceId));
            // Slab is read as decimal, so the expected values are 20m and 10m, the reverse of the
            // insert order.
            Assert.Equal(new object[] { 20m, 10m }, await ListAsync<ConfigSettings>(x => x.Slab));
            // Both leads belong to contact 5 and account type 3, and L-8 comes first even though
            // it was inserted second.
            Assert.Equal(new object[] { "L-8", "L-9" }, await ListAsync<LeadInformation>(x => x.LeadId));
            // L-8 has status 0, which has no row in dramedex_opportunityleadstatus, so its status
            // name is null. Status 4 gives Qualified.
            Assert.Equal(new object[] { null, "Qualified" }, await ListAsync<LeadInformation>(x => x.LeadStatusName));
            // Each lead also carries its mobilleadid and the id and name of account type 3, Fleet,
            // from mobilservcrm_accounttypes.
            Assert.Equal(new object[] { "8 3 Fleet", "9 3 Fleet" }, await ListAsync<LeadInformation>(x => $"{x.DramedexLeadId} {x.DramedexServAccountTypeId} {x.DramedexServAccountTypeName}"));
            // Lead A is id 5 and lead B is id 6, inserted in the reverse order.
            Assert.Equal(new object[] { "A", "B" }, await ListAsync<MbcMccMtcLeads>(x => x.LeadName));
        }
    }
}
