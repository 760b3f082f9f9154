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
            var answer = await RunExampleAsync("manual-dsr-target", r => r["payload"]["dsrname"] = "Nobody");

            Assert.Null(answer["result"]["Obj"]["salespersonid"]);
            Assert.Equal(88L, (long)answer["result"]["Obj"]["dsrtargetid"]);
        }
    }
}
