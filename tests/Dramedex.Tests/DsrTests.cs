/*
 * Runs the manual DSR target and DSR quantity examples and checks the values they place in the
 * answer's result object. The first pair looks up a salesperson and a target from the posted DSR
 * name. The second pair turns the posted flags into 0 and 1 and collects the item ids of the
 * matching volume setting.
 */
using System.Threading.Tasks;
using Xunit;

namespace Dramedex.Tests
{
    public class DsrTests : TestData
    {
        [Fact]
        public async Task ManualDsrTargetFillsTheSalespersonAndTheExistingTarget()
        {
            var answer = await RunExampleAsync("manual-dsr-target");

            Assert.Equal("Success", (string)answer["status"]);
            Assert.Equal(501L, (long)answer["result"]["Obj"]["salespersonid"]);
            Assert.Equal(21L, (long)answer["result"]["Obj"]["dsrassiginedcontactid"]);
            Assert.Equal(88L, (long)answer["result"]["Obj"]["dsrtargetid"]);
        }

        [Fact]
        public async Task ManualDsrTargetOfAnUnknownSalespersonFindsNothing()
        {
            // An unknown DSR name leaves salespersonid null while target 88 is still found, so the
            // two lookups do not depend on each other.
            var answer = await RunExampleAsync("manual-dsr-target", r => r["payload"]["dsrname"] = "Nobody");

            Assert.Null(answer["result"]["Obj"]["salespersonid"]);
            Assert.Equal(88L, (long)answer["result"]["Obj"]["dsrtargetid"]);
        }

        [Fact]
        public async Task DsrQuantityTurnsTheFlagsToNumbersAndAddsTheItemToItsSetting()
        {
            var answer = await RunExampleAsync("dsr-quantity");

            // The posted flags come back as the numbers 1 and 0.
            Assert.Equal(1L, (long)answer["result"]["Obj"]["isincluded"]);
            Assert.Equal(0L, (long)answer["result"]["Obj"]["isrequired"]);
            Assert.Equal(6L, (long)answer["result"]["Obj"]["dsrvolumesettingid"]);
            // Items 3 and 5 belong to setting 6, and 9 is the posted item, added to the end of the
            // list.
            Assert.Equal("3,5,9", (string)answer["result"]["Obj"]["itemids"]);
        }

        [Fact]
        public async Task DsrQuantityLeavesOutAnItemOfAnotherNameAndASettingOfOtherFlags()
        {
            // Grease names no item, so only 3,5 remain. With isincluded false no setting matches,
            // which gives setting id 0 and leaves just item 9.
            var otherName = await RunExampleAsync("dsr-quantity", r => r["payload"]["itemname"] = "Grease");
            var otherFlags = await RunExampleAsync("dsr-quantity", r => r["payload"]["isincluded"] = "false");

            Assert.Equal("3,5", (string)otherName["result"]["Obj"]["itemids"]);
            Assert.Equal(0L, (long)otherFlags["result"]["Obj"]["dsrvolumesettingid"]);
            Assert.Equal("9", (string)otherFlags["result"]["Obj"]["itemids"]);
        }
    }
}
