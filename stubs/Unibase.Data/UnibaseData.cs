// Stand-in for the Bizgaze/Unibase platform: one SQLite database per tenant and side, in the folder UNIBASE_DATA names.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using Unibase.Security.Principal;

namespace Unibase.Data
{
    public static class UnibaseData
    {
        private static readonly Dictionary<string, (SqliteConnection Connection, SqliteTransaction Transaction)> Transactions =
            new Dictionary<string, (SqliteConnection, SqliteTransaction)>();

        public static string DataFolder => Path.GetFullPath(Environment.GetEnvironmentVariable("UNIBASE_DATA") ?? "./data");

        public static string DatabasePath(long tenantId, bool secondary) =>
            Path.Combine(DataFolder, "tenant" + tenantId + (secondary ? ".secondary" : "") + ".db");

        public static ConnectionInfo Connection(AppIdentity identity) => new ConnectionInfo(DatabasePath(identity.TenantId, identity.IsSecondary));

        // Creates the tenant's database of one side from the schema files, when it does not exist yet.
        public static void CreateDatabase(long tenantId, bool secondary, params string[] schemaFiles)
        {
            var path = DatabasePath(tenantId, secondary);
            if (File.Exists(path))
                return;
            Directory.CreateDirectory(DataFolder);
            using var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
            connection.Open();
            foreach (var file in schemaFiles)
            {
                using var command = connection.CreateCommand();
                command.CommandText = File.ReadAllText(file);
                command.ExecuteNonQuery();
            }
        }

        // The identity of a tenant on one side, or null where the tenant's primary database does not exist.
        public static AppIdentity LoadIdentity(long tenantId, bool secondary)
        {
            if (!File.Exists(DatabasePath(tenantId, false)))
                return null;
            var identity = new AppIdentity { TenantId = tenantId, IsSecondary = secondary };
            var connection = new ConnectionInfo(DatabasePath(tenantId, false));
            var tenant = Query(connection, "SELECT * FROM unibase_tenants WHERE tenantid = @tenantid", new List<Parameter> { new Parameter("@tenantid", tenantId) });
            if (tenant.Rows.Count > 0)
            {
                identity.Name = Convert.ToString(tenant.Rows[0]["tenantname"]);
                identity.UserId = ToValue<long>(tenant.Rows[0]["adminuserid"]);
                identity.SourceId = ToValue<long>(tenant.Rows[0]["sourceid"]);
            }
            foreach (DataRow row in Query(connection, "SELECT settingname, settingvalue FROM unibase_settings", null).Rows)
                identity.Settings[Convert.ToString(row["settingname"])] = Convert.ToString(row["settingvalue"]);
            return identity;
        }

        public static DataTable Query(ConnectionInfo connection, string sql, List<Parameter> parameters) =>
            Run(connection, sql, parameters, command =>
            {
                using var reader = command.ExecuteReader();
                var table = new DataTable();
                for (var i = 0; i < reader.FieldCount; i++)
                {
                    if (!table.Columns.Contains(reader.GetName(i)))
                        table.Columns.Add(reader.GetName(i), typeof(object));
                }
                while (reader.Read())
                {
                    var row = table.NewRow();
                    for (var i = 0; i < reader.FieldCount; i++)
                    {
                        if (row[reader.GetName(i)] == DBNull.Value)
                            row[reader.GetName(i)] = reader.GetValue(i);
                    }
                    table.Rows.Add(row);
                }
                return table;
            });

        public static int Execute(ConnectionInfo connection, string sql, List<Parameter> parameters) =>
            Run(connection, sql, parameters, command => command.ExecuteNonQuery());

        public static object Scalar(ConnectionInfo connection, string sql, List<Parameter> parameters) =>
            Run(connection, sql, parameters, command => command.ExecuteScalar());

        public static bool BeginTransaction(ConnectionInfo connection)
        {
            if (Transactions.ContainsKey(connection.Path))
                return false;
            var sqlite = Open(connection.Path);
            Transactions[connection.Path] = (sqlite, sqlite.BeginTransaction());
            return true;
        }

        public static void EndTransaction(ConnectionInfo connection, bool commit)
        {
            if (!Transactions.TryGetValue(connection.Path, out var open))
                return;
            Transactions.Remove(connection.Path);
            if (commit)
                open.Transaction.Commit();
            else
                open.Transaction.Rollback();
            open.Connection.Dispose();
        }

        public static List<T> MapRows<T>(DataTable table) where T : new()
        {
            var properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite).ToList();
            var list = new List<T>();
            foreach (DataRow row in table.Rows)
            {
                var item = new T();
                foreach (var property in properties)
                {
                    if (table.Columns.Contains(property.Name) && row[property.Name] != DBNull.Value)
                        property.SetValue(item, ToValue(row[property.Name], property.PropertyType));
                }
                list.Add(item);
            }
            return list;
        }

        public static T ToValue<T>(object value) => (T)ToValue(value, typeof(T));

        public static object ToValue(object value, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || value == DBNull.Value)
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (target.IsInstanceOfType(value))
                return value;
            if (target == typeof(string))
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            if (target.IsEnum)
                return Enum.ToObject(target, Convert.ToInt64(value));
            if (target == typeof(bool))
                return value is string s ? s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) : Convert.ToInt64(value) != 0;
            if (target == typeof(DateTime))
                return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
            if (target == typeof(Guid))
                return Guid.Parse(Convert.ToString(value));
            if (target == typeof(object))
                return value;
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        private static SqliteConnection Open(string path)
        {
            if (!File.Exists(path))
                throw new InvalidOperationException("No database at " + path);
            var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
            connection.Open();
            return connection;
        }

        private static T Run<T>(ConnectionInfo connection, string sql, List<Parameter> parameters, Func<SqliteCommand, T> action)
        {
            var inTransaction = Transactions.TryGetValue(connection.Path, out var open);
            var sqlite = inTransaction ? open.Connection : Open(connection.Path);
            try
            {
                using var command = sqlite.CreateCommand();
                command.CommandText = sql;
                command.Transaction = inTransaction ? open.Transaction : null;
                foreach (var parameter in parameters ?? new List<Parameter>())
                {
                    var name = parameter.Name.StartsWith("@") ? parameter.Name : "@" + parameter.Name;
                    if (!command.Parameters.Contains(name) && sql.Contains(name, StringComparison.OrdinalIgnoreCase))
                        command.Parameters.AddWithValue(name, ToDbValue(parameter.Value));
                }
                return action(command);
            }
            finally
            {
                if (!inTransaction)
                    sqlite.Dispose();
            }
        }

        private static object ToDbValue(object value) => value switch
        {
            null => DBNull.Value,
            DBNull => DBNull.Value,
            Enum e => Convert.ToInt64(e),
            DateTime d => d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
            decimal m => (double)m,
            Guid g => g.ToString(),
            char c => c.ToString(),
            string or bool or long or int or short or byte or double or float or byte[] => value,
            _ => JsonConvert.SerializeObject(value)
        };
    }
}
