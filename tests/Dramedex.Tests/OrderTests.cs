/*
 * Runs the 'dramedex-order' and 'ar-onboarding' examples through RunExampleAsync, each test
 * altering the payload, docParameters or SQL first. It checks how order lines are resolved, how
 * errors are gathered, and when order items are kept or dropped. It also checks when AR onboarding
 * awards loyalty points and raises a points order.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Dramedex.Tests
{
    public class OrderTests : TestData
    {
        /// <summary>
        /// Lists tenant 1's order item ids, so a test can see which of items 81 and 82 remain after
        /// an order runs.
        /// </summary>
        private const string Items = "SELECT group_concat(orderitemid) FROM bizgazetransact_orderitems";

        [Fact]
        public async Task DramedexOrderResolvesAGoodPayloadAndDropsTheItemsItNoLongerHas()
        {
            var answer = await RunExampleAsync("dramedex-order");
            var obj = answer["result"]["Obj"];
            // OrderItems comes back as a JSON string inside the result, so it is parsed before its
            // first line is read.
            var item = JArray.Parse((string)obj["OrderItems"])[0];

            Assert.Equal("Success", (string)answer["status"]);
            Assert.Equal(80L, (long)obj["orderid"]);
            Assert.Equal(41L, (long)obj["orgcontactid"]);
            Assert.Equal(501L, (long)obj["salespersonid"]);
            Assert.Equal(1L, (long)obj["paymenttermid"]);
            Assert.Equal(1L, (long)obj["companyid"]);
            Assert.Equal(2L, (long)obj["branchid"]);
            Assert.Equal(8L, (long)obj["seriesid"]);
            // The line resolves to existing item 81 for item 9, with quantity 24, unit price 20
            // and discount value 1.
            Assert.Equal((81L, 9L, 24m, 20m, 1m), ((long)item["OrderItemId"], (long)item["ItemId"], (decimal)item["Quantity"], (decimal)item["UnitPrice"], (decimal)item["DiscountValue"]));
            // Only 81 is left, so the item the payload no longer holds was removed.
            Assert.Equal("81", Scalar(1, Items));
        }

        [Fact]
        public async Task DramedexOrderListsEveryErrorAndKeepsItsItems()
        {
            var answer = await RunExampleAsync("dramedex-order", r =>
            {
                ((JObject)r["payload"]).Remove("lobid_lobname");
                // Removing the LOB name and changing SKU 0042 to 0099 produces several errors at
                // once.
                r["payload"]["OrderItems"] = ((string)r["payload"]["OrderItems"]).Replace("0042", "0099");
            });

            Assert.Equal("Error", (string)answer["status"]);
            // The errors are joined by newlines in the order found. The SKU is reported without
            // its leading zeros, so 0099 reads as 99.
            Assert.StartsWith("LobName doesn't exist in Payload\nLobName is required\nItem with SKU 99 do not Exist for Ref No. SO-1001.", (string)answer["message"]);
            // A failed order keeps both existing items.
            Assert.Equal("81,82", Scalar(1, Items));
        }

        [Fact]
        public async Task DramedexOrderLineTakesNoValueFromTheLineBefore()
        {
            // The first line sets pieces, discounts and a description. The second leaves them as
            // empty strings or null.
            var answer = await RunExampleAsync("dramedex-order", r => r["payload"]["OrderItems"] =
                "[{\"itemid_sku\": \"42\", \"portalcode\": \"7\", \"packs\": 1, \"pieces\": 3, \"rowtotal\": 10, \"rowdiscount\": 0, \"discountvalue\": 2, \"discountpercent\": 5, \"description\": \"Gift\", \"exchangedc\": false, \"isfoc\": false}," +
                " {\"itemid_sku\": \"43\", \"portalcode\": \"7\", \"packs\": 1, \"pieces\": \"\", \"rowtotal\": 10, \"rowdiscount\": 0, \"discountvalue\": \"\", \"discountpercent\": \"\", \"description\": null, \"exchangedc\": false, \"isfoc\": false}]");
            var item = JArray.Parse((string)answer["result"]["Obj"]["OrderItems"])[1];

            // The second line reads zero and an empty description, not the first line's 3, 2, 5
            // and 'Gift'.
            Assert.Equal((0m, 0m, 0m, ""), ((decimal)item["Pieces"], (decimal)item["DiscountValue"], (decimal)item["DiscountPercent"], (string)item["Description"]));
        }

        [Fact]
        public async Task DramedexOrderOfALobWithoutSeriesIsRefusedAndKeepsItsItems()
        {
            // LOB 4 has no series, so the order is refused before its items change.
            var answer = await RunExampleAsync("dramedex-order", r => r["payload"]["lobid"] = 4);

            Assert.Equal("No Series Found", (string)answer["message"]);
            Assert.Equal("81,82", Scalar(1, Items));
        }

        [Fact]
        public async Task ArOnBoardingGivesBasePointsAndAPointsOrderOnTheFirstPurchaseOrder()
        {
            // The latest base points count, not an older setting's.
            var answer = await RunExampleAsync("ar-onboarding", r => AddSql(r, 1, "INSERT INTO dramedex_arsettings (arsettingid, basepoints) VALUES (0, 60);"));

            // The first purchase order under onboarding is saved and answered with this message.
            Assert.Equal("Sales Order Saved Successfully", (string)answer["message"]);
            // Organization 40 gets 100 points, not the 60 of the added setting.
            Assert.Equal(100.0, Scalar(1, "SELECT points FROM bizgazepaybacks_loyaltypoints WHERE organizationid = 40"));
            // Item 9 at its points price list's 25, item 10 at its own 5 points.
            Assert.Equal("41,501,1,55.0", Scalar(1, "SELECT orgcontactid || ',' || salespersonid || ',' || ispointsorder || ',' || totalamount FROM bizgazetransact_orders WHERE orderid <> 11"));
        }

        [Fact]
        public async Task ArOnBoardingNamesAMissingParentTenantAndLeavesOtherOrdersAndNonArDistributorsAlone()
        {
            // Without the example's second SQL statement, tenant 1's identity cannot be made, and
            // the message names it.
            var noParent = await RunExampleAsync("ar-onboarding", r => ((JArray)r["sql"]).RemoveAt(1));
            Assert.Equal("Generate Identity failed for Tenant - 1", (string)noParent["message"]);

            // LOB 4 makes this not the first purchase order, so the action only answers 'success'
            // and gives no points.
            var notFirst = await RunExampleAsync("ar-onboarding", r => r["docParameters"][0]["parameters"]["lobid"] = 4);
            Assert.Equal("success", (string)notFirst["message"]);
            Assert.Equal(0L, Scalar(1, "SELECT count(*) FROM bizgazepaybacks_loyaltypoints"));

            // With no AR customers, the distributor is not AR, and again no points are given.
            var notAr = await RunExampleAsync("ar-onboarding", r => AddSql(r, 1, "DELETE FROM dramedex_arcustomers;"));
            Assert.Equal("success", (string)notAr["message"]);
            Assert.Equal(0L, Scalar(1, "SELECT count(*) FROM bizgazepaybacks_loyaltypoints"));
        }
    }
}
