// Stand-in for the Bizgaze/Unibase platform: the data helpers that the base providers and managers share.
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Unibase.Data;
using Unibase.Data.Enums;
using Unibase.Data.Sql;
using Unibase.Dependency;

namespace Unibase.Platform.Data
{
    public abstract partial class BaseProvider
    {
        public static IRepository _repository => DependencyConfig.Resolve<IRepository>();

        protected IDbContext _dbContext => DependencyConfig.Resolve<IDbContext>();

        public ConnectionInfo GetConnection(ActionRequest request) => UnibaseData.Connection(request.Identity);

        public ConnectionInfo GetConnection(SelectRequest request) => UnibaseData.Connection(request.Identity);

        // Runs the query on the request's database; the caller's own parameters are used where it hands them.
        public Task<DataTable> GetDataTableAsync(SelectRequest request, Select select, List<Parameter> parameters) =>
            _dbContext.GetTableAsync(GetConnection(request), select.ToString(), InstructionType.Text, parameters ?? select.GetParameters(SqlDialect.Default()));

        public Task<DataTable> GetTableAsync(IDbContext dbContext, ConnectionInfo connection, string sql, InstructionType type, List<Parameter> parameters) =>
            dbContext.GetTableAsync(connection, sql, type, parameters);
    }
}
