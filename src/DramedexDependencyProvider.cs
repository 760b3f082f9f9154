/*
 * Maps five manager interfaces to their concrete classes in the Unibase container, so resolving an
 * interface yields its matching manager.
 */
using Dramedex.Managers;
using Dramedex.Managers.Interfaces;
using Unibase.Dependency;

namespace Dramedex
{
    public class DramedexDependencyProvider :IDependencyProvider
    {
        /// <summary>
        /// Each RegisterType call adds one mapping, and the order of calls doesn't matter.
        /// </summary>
        public void BuildContainer(IUnibaseContainer container)
        {
            container.RegisterType<ILeadManager, LeadManager>();
            container.RegisterType<IDramedexManager, DramedexManager>();
            container.RegisterType<IDBPManager, DBPManager>();
            container.RegisterType<IOpportunityManager, OpportunityManager>();

            container.RegisterType<IMbcMccMtcLeadsManager, MbcMccMtcLeadsManager>();

            
        }
    }
}
