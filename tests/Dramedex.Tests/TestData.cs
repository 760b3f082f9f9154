/*
 * Gives each xUnit test instance its own throwaway data folder: the constructor points
 * UNIBASE_DATA at a fresh temp folder and builds the host container. Helpers then create tenants,
 * run SQL and read scalars against tenant databases, and run examples by loading request.json,
 * letting the test edit it, adding extra SQL files and passing it to the host. Dispose clears the
 * variable and deletes the folder, and the assembly disables test parallelization so only one test
 * holds that process-wide variable at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Dramedex.Host;
using Newtonsoft.Json.Linq;
using Unibase.Data;
using Unibase.Platform.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dramedex.Tests
{
    // Each test gets its own data folder and tenant databases made from the two schema files.
    public abstract class TestData : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each instance gets a distinct
        /// folder name.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "dramedex-tests-" + Guid.NewGuid().ToString("N"));

        protected TestData()
        {
            // The variable is set before the container is built.
            Environment.SetEnvironmentVariable("UNIBASE_DATA", _folder);
            HostRunner.BuildContainer();
        }

        protected ActionRequest Tenant(long tenantId, string sql = "")
        {
            HostRunner.CreateTenant(tenantId);
            // The tenant row is named "Tenant <id>" with admin user 7, and any caller SQL runs
            // after it in the same batch.
            Sql(tenantId, "INSERT INTO unibase_tenants (tenantid, tenantname, adminuserid) VALUES (" + tenantId + ", 'Tenant " + tenantId + "', 7);" + sql);
            return new ActionRequest { Identity = UnibaseData.LoadIdentity(tenantId, false) };
        }

        protected void Sql(long tenantId, string sql, bool secondary = false)
        {
            // Blank SQL is skipped, and secondary picks the tenant's other database path.
            if (!string.IsNullOrWhiteSpace(sql))
                UnibaseData.Execute(new ConnectionInfo(UnibaseData.DatabasePath(tenantId, secondary)), sql, null);
        }

        protected object Scalar(long tenantId, string sql, bool secondary = false) =>
            UnibaseData.Scalar(new ConnectionInfo(UnibaseData.DatabasePath(tenantId, secondary)), sql, null);

        // Runs a job through the start on the example's request and seed, changed as the test says;
        // extra SQL runs after the seed in the identity's tenant.
        protected Task<JObject> RunExampleAsync(string example, Action<JObject> change = null, string sql = null)
        {
            var folder = Path.Combine(ExamplesFolder, example);
            var request = JObject.Parse(File.ReadAllText(Path.Combine(folder, "request.json")));
            change?.Invoke(request);
            if (sql != null)
            {
                Directory.CreateDirectory(_folder);
                // The file goes into this test's own folder, created first, and request["sql"]
                // must already be an array or the cast throws.
                var file = Path.Combine(_folder, Guid.NewGuid().ToString("N") + ".sql");
                File.WriteAllText(file, sql);
                ((JArray)request["sql"]).Add(new JObject { ["tenant"] = request["identity"]["tenantId"], ["file"] = file });
            }
            return HostRunner.RunAsync(request, folder);
        }

        // Adds to the request a SQL file (written in the data folder) to run after the example's own.
        protected static void AddSql(JObject request, long tenantId, string sql)
        {
            // Unlike RunExampleAsync, this writes into UnibaseData.DataFolder.
            var file = Path.Combine(UnibaseData.DataFolder, Guid.NewGuid().ToString("N") + ".sql");
            Directory.CreateDirectory(UnibaseData.DataFolder);
            File.WriteAllText(file, sql);
            ((JArray)request["sql"]).Add(new JObject { ["tenant"] = tenantId, ["file"] = file });
        }

        protected static string ExamplesFolder
        {
            get
            {
                var folder = new DirectoryInfo(AppContext.BaseDirectory);
                // Walks up from the build output until a folder holding examples/Host is found; if
                // the root is passed, Parent is null and the loop throws.
                while (!Directory.Exists(Path.Combine(folder.FullName, "examples", "Host")))
                    folder = folder.Parent;
                return Path.Combine(folder.FullName, "examples");
            }
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("UNIBASE_DATA", null);
            // Deletion is recursive and only runs if something created the folder.
            if (Directory.Exists(_folder))
                Directory.Delete(_folder, true);
        }
    }
}
