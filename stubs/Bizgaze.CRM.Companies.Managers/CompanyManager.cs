// Stand-in for the Bizgaze/Unibase platform: company branches (bizgazecrm_branches).
using System.Threading.Tasks;
using Bizgaze.CRM.Companies.Infos;
using Unibase.Data;
using Unibase.Data.Expressions;
using Unibase.Data.Sql;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;

namespace Bizgaze.CRM.Companies.Managers
{
    public partial interface ICompanyManager : IManager
    {
        Task<SelectResponse<BranchInfo>> GetBranchAsync(SelectRequest request, long branchId);
    }

    public partial class CompanyManager : BaseManager, ICompanyManager
    {
        // The branch with its company; Result null where there is no such branch.
        public async Task<SelectResponse<BranchInfo>> GetBranchAsync(SelectRequest request, long branchId)
        {
            var select = new Select("bizgazecrm_branches")
                .Columns("companyid AS companyid")
                .Where(Exp.Eq("branchid", branchId));
            return SelectResponse<BranchInfo>.FromItems(UnibaseData.MapRows<BranchInfo>(await GetDataTableAsync(request, select, null)));
        }
    }
}
