// Stand-in for the Bizgaze/Unibase platform: users, their branches and the managers that read them (unibase_users, unibase_userbranches, bizgazecrm_branches).
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Unibase.Data;
using Unibase.Platform.Managers;
using Unibase.Platform.Services;

namespace Unibase.Platform.Users.Helpers
{
    public partial class Branch
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }

    public partial class UserDetail
    {
        public List<Branch> UserBranches { get; set; } = new List<Branch>();
    }

    public partial interface IUserManager : IManager
    {
        Task<UserDetail> GetAsync(long userId);
    }

    public partial interface IBranchManager : IManager
    {
        Task<Branch> GetByAsync(UserDetail user);
    }

    // Under the current identity.
    public partial class UserManager : BaseManager, IUserManager
    {
        // The user with the branches the user works in; null where there is no such user.
        public Task<UserDetail> GetAsync(long userId)
        {
            var connection = UnibaseData.Connection(MakeService.Current);
            var user = UnibaseData.MapRows<UserDetail>(UnibaseData.Query(connection,
                "SELECT userid FROM unibase_users WHERE userid = @userid",
                new List<Parameter> { new Parameter("@userid", userId) })).FirstOrDefault();
            if (user != null)
                user.UserBranches = Branches(connection, userId);
            return Task.FromResult(user);
        }

        // The branches the user works in (unibase_userbranches, bizgazecrm_branches), in id order.
        internal static List<Branch> Branches(ConnectionInfo connection, long userId) =>
            UnibaseData.MapRows<Branch>(UnibaseData.Query(connection,
                "SELECT b.branchid AS id, b.branchname AS name FROM unibase_userbranches ub INNER JOIN bizgazecrm_branches b ON b.branchid = ub.branchid " +
                "WHERE ub.userid = @userid ORDER BY b.branchid",
                new List<Parameter> { new Parameter("@userid", userId) }));
    }

    public partial class BranchManager : BaseManager, IBranchManager
    {
        // The first branch of the user; null where the user has none.
        public Task<Branch> GetByAsync(UserDetail user) => Task.FromResult(user?.UserBranches.FirstOrDefault());
    }
}
