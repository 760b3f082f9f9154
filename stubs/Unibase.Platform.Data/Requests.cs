// Stand-in for the Bizgaze/Unibase platform: the action and select requests a provider or manager is handed.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Unibase.Data;
using Unibase.Data.Enums;
using Unibase.Data.Expressions;
using Unibase.Data.Sorting;
using Unibase.Data.Sql;
using Unibase.Security.Principal;

namespace Unibase.Platform.Data
{
    public class AutomationSettings
    {
        public bool StopLoop { get; set; }
    }

    public partial class ActionRequest
    {
        public AppIdentity Identity { get; set; }
        public bool IsSecDataEnabled { get; set; }
        public bool IsCommonRequest { get; set; }
        public AutomationSettings AutomationSettings { get; set; }

        public Task<RequestTransaction> BeginTransactionAsync() =>
            Task.FromResult(new RequestTransaction(UnibaseData.Connection(Identity)));

        public Task CommitTransactionAsync()
        {
            UnibaseData.EndTransaction(UnibaseData.Connection(Identity), true);
            return Task.CompletedTask;
        }

        public Task RollbackTransactionAsync()
        {
            RollbackTransaction();
            return Task.CompletedTask;
        }

        public void RollbackTransaction() => UnibaseData.EndTransaction(UnibaseData.Connection(Identity), false);
    }

    // The request's transaction: started here when none was open; rolled back on dispose unless committed.
    public class RequestTransaction : IDisposable
    {
        private readonly ConnectionInfo _connection;

        public RequestTransaction(ConnectionInfo connection)
        {
            _connection = connection;
            StartedLocal = UnibaseData.BeginTransaction(connection);
        }

        public bool StartedLocal { get; }

        public void Dispose()
        {
            if (StartedLocal)
                UnibaseData.EndTransaction(_connection, false);
        }
    }

    public partial class SelectRequest
    {
        private Exp _where = Exp.Empty;
        private SortList _sort;

        public AppIdentity Identity { get; set; }
        public bool IsSecDataEnabled { get; set; }
        public bool IsCommonRequest { get; set; }

        // The query that ExecuteAsync runs; the Info's own query where none is set.
        public Select Query { get; set; }

        public static SelectRequest FromRequest(ActionRequest request) =>
            new SelectRequest { Identity = request.Identity, IsSecDataEnabled = request.IsSecDataEnabled, IsCommonRequest = request.IsCommonRequest };

        public Exp Filter() => Exp.Empty;

        public SelectRequest AddWhere(string column, object value)
        {
            _where = _where & Exp.Eq(column, value);
            return this;
        }

        public SelectRequest OrderByDescending(string column)
        {
            _sort = new SortList { new Sort(column, SortOrder.Desc) };
            return this;
        }

        // Runs the query (the Info's own where none is set) in its default order, rows into T's properties by name.
        public async Task<SelectResponse<T>> ExecuteAsync<T>() where T : new()
        {
            var info = new T();
            var table = await QueryAsync(Query ?? (info as BaseInfo)?.GetQuery(), _sort ?? (info as IInfo)?.GetDefaultSort());
            return SelectResponse<T>.FromItems(UnibaseData.MapRows<T>(table));
        }

        // The rows the request selects, as a table: its query as a derived table, its conditions and order.
        public Task<DataTable> ExecuteTableAsync() => QueryAsync(Query, _sort);

        private Task<DataTable> QueryAsync(Select query, SortList sort)
        {
            var select = new Select().FromQuery(query.ToString()).AllColumns().Where(_where).OrderBy(sort);
            var parameters = query.GetParameters(SqlDialect.Default()).Concat(select.GetParameters(SqlDialect.Default())).ToList();
            return Task.FromResult(UnibaseData.Query(UnibaseData.Connection(Identity), select.ToString(), parameters));
        }
    }
}
