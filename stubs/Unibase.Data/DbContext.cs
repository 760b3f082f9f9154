// Stand-in for the Bizgaze/Unibase platform: runs SQL text on a tenant's database.
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Unibase.Data.Enums;

namespace Unibase.Data
{
    public interface IDbContext
    {
        Task<DataTable> GetTableAsync(ConnectionInfo connection, string sql, InstructionType type, List<Parameter> parameters = null);
        Task<int> ExecuteAsync(ConnectionInfo connection, string sql, InstructionType type, List<Parameter> parameters = null);
        Task<T> ExecuteScalarAsync<T>(ConnectionInfo connection, string sql, InstructionType type, List<Parameter> parameters = null);
        T ExecuteScalar<T>(ConnectionInfo connection, string sql, InstructionType type, List<Parameter> parameters = null);
    }

    public class DbContext : IDbContext
    {
        public Task<DataTable> GetTableAsync(ConnectionInfo connection, string sql, InstructionType type, List<Parameter> parameters = null) =>
            Task.FromResult(UnibaseData.Query(connection, sql, parameters));

        public Task<int> ExecuteAsync(ConnectionInfo connection, string sql, InstructionType type, List<Parameter> parameters = null) =>
            Task.FromResult(UnibaseData.Execute(connection, sql, parameters));

        public Task<T> ExecuteScalarAsync<T>(ConnectionInfo connection, string sql, InstructionType type, List<Parameter> parameters = null) =>
            Task.FromResult(ExecuteScalar<T>(connection, sql, type, parameters));

        public T ExecuteScalar<T>(ConnectionInfo connection, string sql, InstructionType type, List<Parameter> parameters = null) =>
            UnibaseData.ToValue<T>(UnibaseData.Scalar(connection, sql, parameters));
    }
}
