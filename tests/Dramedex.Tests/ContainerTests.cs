using Dramedex.Managers;
using Dramedex.Managers.Interfaces;
using Unibase.Dependency;
using Xunit;

namespace Dramedex.Tests
{
    public class ContainerTests : TestData
    {
        [Fact]
        public void DependencyProviderRegistersTheFiveManagers()
        {
            Assert.IsType<LeadManager>(DependencyConfig.Resolve<ILeadManager>());
            Assert.IsType<DramedexManager>(DependencyConfig.Resolve<IDramedexManager>());
            Assert.IsType<DBPManager>(DependencyConfig.Resolve<IDBPManager>());
            Assert.IsType<OpportunityManager>(DependencyConfig.Resolve<IOpportunityManager>());
            Assert.IsType<MbcMccMtcLeadsManager>(DependencyConfig.Resolve<IMbcMccMtcLeadsManager>());
        }
    }
}
