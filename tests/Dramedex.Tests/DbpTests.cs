using System.Threading.Tasks;
using Xunit;

namespace Dramedex.Tests
{
    public class DbpTests : TestData
    {
        [Fact]
        public async Task DbpTargetPercentagesSpreadEachPlanOverTheMonthsByItsSegmentsTarget()
        {
            // Plan 3 is added under target definition 4 to show that plans of other definitions
            // are left alone.
            var answer = await RunExampleAsync("dbp-target-percentages", sql: "INSERT INTO bizgazetm_dbp_targetplannings (planid, segmenttagid, totalqty, targetdefinitionid) VALUES (3, 5, 300, 4);");
            var months = "SELECT januaryqty || ',' || juneqty || ',' || decemberqty || ',' || marchqty FROM bizgazetm_dbp_targetplannings WHERE planid = ";

            Assert.Equal("Success", (string)answer["status"]);
            // The columns read January, June, December, March, so plan 1 gets 20, 80 and 100 and
            // nothing in March.
            Assert.Equal("20.0,80.0,100.0,0.0", Scalar(1, months + 1));
            // Plan 2's segment has no target: left as it was.
            Assert.Equal("0.0,0.0,0.0,0.0", Scalar(1, months + 2));
            // Plan 3 belongs to another target definition: left as it was.
            Assert.Equal("0.0,0.0,0.0,0.0", Scalar(1, months + 3));
        }
    }
}
