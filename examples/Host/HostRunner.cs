// The start: does the host's part and no more. Creates the tenant databases, builds the container,
// finds the provider by its FormActionName and hands it the request as the platform does.
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Unibase.Data;
using Unibase.Dependency;
using Unibase.Platform;
using Unibase.Platform.Data;
using Unibase.Platform.Forms.Providers;
using Unibase.Platform.Forms.Requests;
using Unibase.Platform.Services;

namespace Dramedex.Host
{
    /// <summary>
    /// Runs one JSON request as the platform would: rebuilds the named tenant databases, applies
    /// the request's SQL and files, builds the container and loads an identity. It then finds and
    /// calls the provider whose FormActionName equals the request's "action", and answers a JObject
    /// with status, message and result.
    /// </summary>
    public static class HostRunner
    {
        /// <summary>
        /// Built anew on each read, with host.sql before dramedex.sql and both under the
        /// application's base directory; every tenant database is created from the two in that
        /// order.
        /// </summary>
        public static string[] SchemaFiles => new[]
        {
            Path.Combine(AppContext.BaseDirectory, "host.sql"),
            Path.Combine(AppContext.BaseDirectory, "Schema", "dramedex.sql")
        };

        // The stand-in's registrations, then the plug-in's own.
        public static void BuildContainer() =>
            DependencyConfig.Build(new PlatformDependencyProvider(), new DramedexDependencyProvider());

        /// <summary>
        /// Each tenant has two databases. The boolean is the same flag that the request's
        /// "secondary" value selects when scripts run and when the identity loads, so both
        /// databases must exist before either is used.
        /// </summary>
        public static void CreateTenant(long tenantId)
        {
            UnibaseData.CreateDatabase(tenantId, false, SchemaFiles);
            UnibaseData.CreateDatabase(tenantId, true, SchemaFiles);
        }

        public static async Task<JObject> RunAsync(JObject request, string baseFolder)
        {
            // The "identity" object must be present, because its tenantId is read below without a
            // null check.
            var identityJson = (JObject)request["identity"];
            var sqlFiles = request["sql"] ?? new JArray();
            // Each database the request names is made anew, so that a request runs the same each time.
            Directory.CreateDirectory(UnibaseData.DataFolder);
            // Tenants come from every SQL entry plus the identity, with duplicates dropped. For
            // example, SQL tenants 5, 5, 7 and identity tenant 7 rebuild tenants 5 and 7 once
            // each.
            foreach (var tenantId in sqlFiles.Select(x => x.Value<long>("tenant")).Append(identityJson.Value<long>("tenantId")).Distinct())
            {
                // Both files are removed first so that CreateTenant starts from empty schema
                // databases. File.Delete does nothing when the file is absent.
                File.Delete(UnibaseData.DatabasePath(tenantId, false));
                File.Delete(UnibaseData.DatabasePath(tenantId, true));
                CreateTenant(tenantId);
            }
            // Scripts run in request order, and only after every database is rebuilt, so a script
            // may fill any named tenant. "secondary" defaults to false, and "file" is relative to
            // baseFolder.
            foreach (var sql in sqlFiles)
            {
                var tenantId = sql.Value<long>("tenant");
                var connection = new ConnectionInfo(UnibaseData.DatabasePath(tenantId, sql.Value<bool?>("secondary") ?? false));
                UnibaseData.Execute(connection, File.ReadAllText(Path.Combine(baseFolder, sql.Value<string>("file"))), null);
            }
            // Files the request puts in the data folder first (the platform's file store), at the path given.
            foreach (var file in request["files"] ?? new JArray())
            {
                // Each entry's "path" is placed under the data folder, its parent folders are
                // created, and any existing file there is overwritten.
                var target = Path.Combine(UnibaseData.DataFolder, file.Value<string>("path"));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(Path.Combine(baseFolder, file.Value<string>("file")), target, true);
            }
            // Built after the data is in place and before any identity is loaded or provider is
            // created.
            BuildContainer();

            // The identity comes from the tenant's database. Each field given in the request then
            // replaces the loaded value, and a missing field keeps it.
            var identity = UnibaseData.LoadIdentity(identityJson.Value<long>("tenantId"), identityJson.Value<bool?>("secondary") ?? false);
            identity.UserId = identityJson.Value<long?>("userId") ?? identity.UserId;
            identity.Name = identityJson.Value<string>("name") ?? identity.Name;
            identity.SourceId = identityJson.Value<long?>("sourceId") ?? identity.SourceId;
            // Setting values are stored as text, so a JSON number 5 becomes "5".
            foreach (var setting in (JObject)identityJson["settings"] ?? new JObject())
                identity.Settings[setting.Key] = setting.Value.ToString();
            var actionRequest = new ActionRequest { Identity = identity };
            foreach (var parameter in (JObject)request["parameters"] ?? new JObject())
                actionRequest.Parameters[parameter.Key] = ToPlain(parameter.Value);
            // Set before the provider is created, so code it runs can reach the current identity.
            MakeService.Current = identity;
            // Only an explicit true sets AutomationSettings; false or a missing value leaves it
            // unset here.
            if (request.Value<bool?>("stopLoop") == true)
                actionRequest.AutomationSettings = new AutomationSettings { StopLoop = true };

            var name = request.Value<string>("action");
            // Scans the plug-in assembly for non-abstract types of either provider interface and
            // creates them one at a time, allowing non-public constructors. It stops at the first
            // type whose FormActionName matches, so where two share a name, the first in type
            // order wins.
            var provider = typeof(DramedexDependencyProvider).Assembly.GetTypes()
                .Where(t => !t.IsAbstract && (typeof(IFormActionProvider).IsAssignableFrom(t) || typeof(IDocPropertyActionProvider).IsAssignableFrom(t)))
                .Select(t => Activator.CreateInstance(t, true))
                .FirstOrDefault(p => (p as IFormActionProvider)?.FormActionName == name || (p as IDocPropertyActionProvider)?.FormActionName == name);
            if (provider == null)
                return new JObject { ["status"] = "Error", ["message"] = "No action provider named " + name };

            // Checked first, so a type that implements both interfaces runs as a doc property
            // provider. oldId and newId default to 0.
            if (provider is IDocPropertyActionProvider docProperty)
            {
                var changed = await docProperty.OnChangedAsync(actionRequest, new DocPropertyActionObj
                {
                    Versionguid = request.Value<string>("versionGuid"),
                    OldId = request.Value<long?>("oldId") ?? 0,
                    NewId = request.Value<long?>("newId") ?? 0
                });
                return Answer(changed, changed.Result);
            }

            var formProvider = (IFormActionProvider)provider;
            // Each entry becomes a DocParameter. pkDataType defaults to "System.Int64", and its
            // parameters become an ExpandoObject.
            var docParameters = (request["docParameters"] ?? new JArray()).Select(d => new DocParameter
            {
                DocType = d.Value<string>("docType"),
                PrimaryKeyColumn = d.Value<string>("primaryKeyColumn"),
                Pk_DatatypeUniqueKey = d.Value<string>("pkDataType") ?? "System.Int64",
                Parameters = (IDictionary<string, object>)ToPlain(d["parameters"] ?? new JObject())
            }).ToList();
            // The payload must be a JSON object, since ToPlain's result is cast to ExpandoObject;
            // a missing payload gives an empty one.
            var payload = (ExpandoObject)ToPlain(request["payload"] ?? new JObject());
            var dictionary = (IDictionary<string, object>)payload;
            actionRequest.DocParametersList = docParameters;
            actionRequest.Parameters["DocParameters"] = docParameters;
            // For action type 2, the payload also carries a separately converted copy of itself as
            // RequestObj, the same copy that is set in Parameters, plus the doc parameter list.
            if (formProvider.ActionType == 2)
            {
                dictionary["RequestObj"] = actionRequest.Parameters["RequestObj"] = ToPlain(request["payload"] ?? new JObject());
                dictionary["DocParameters"] = docParameters;
            }
            var response = await formProvider.ExecuteAsync(actionRequest, new FormActionProviderObject
            {
                IdValue = ToPlain(request["idValue"]),
                RequestObject = payload,
                DocParametersList = docParameters,
                DefaultPKValue = request.Value<long?>("defaultPKValue") ?? 0,
                Key = (request["key"] ?? new JArray()).Select(k => new FormKey { Name = k.Value<string>("name"), Value = k.Value<string>("value") }).ToList()
            });
            // Both keys are removed after the call so that neither shows in the answer. For other
            // action types the keys are absent and Remove does nothing.
            dictionary.Remove("RequestObj");
            dictionary.Remove("DocParameters");
            var result = response.Result;
            var answer = Answer(response, result == null ? null : new { result.Obj, result.PkValue, result.Actions });
            // The payload as the provider left it, where the answer does not carry it already.
            if (!ReferenceEquals(result?.Obj, payload))
                answer["payload"] = JToken.FromObject(payload, Serializer);
            return answer;
        }

        /// <summary>
        /// Skips reference loops in the serialized graph instead of failing.
        /// </summary>
        private static readonly JsonSerializer Serializer = new JsonSerializer { ReferenceLoopHandling = ReferenceLoopHandling.Ignore };

        /// <summary>
        /// Answers the status as the enum's name (which Program compares with "Success"), the
        /// message, and the serialized result. Any Obj inside loses the two keys the host added.
        /// </summary>
        private static JObject Answer(ActionResponse response, object result)
        {
            var plain = result == null ? null : JToken.FromObject(result, Serializer);
            if (plain is JObject o && o["Obj"] is JObject obj)
            {
                obj.Remove("DocParameters");
                obj.Remove("RequestObj");
            }
            return new JObject
            {
                ["status"] = response.Status.ToString(),
                ["message"] = response.Message,
                ["result"] = plain
            };
        }

        // Payload values as the platform's form engine posts them: plain values, nested objects and lists.
        public static object ToPlain(JToken token)
        {
            switch (token)
            {
                case null:
                    return null;
                case JObject o:
                    IDictionary<string, object> expando = new ExpandoObject();
                    foreach (var property in o.Properties())
                        expando[property.Name] = ToPlain(property.Value);
                    return expando;
                case JArray a when a.All(item => item is JObject):
                    return a.Select(item => (IDictionary<string, object>)ToPlain(item)).ToList();
                case JArray a:
                    return a.Select(ToPlain).ToList();
                case JValue v:
                    return v.Type == JTokenType.Date ? ((DateTime)v.Value).ToString("yyyy-MM-dd HH:mm:ss") : v.Value;
                default:
                    // Tokens of any other kind are passed on as their JSON text.
                    return token.ToString();
            }
        }
    }
}
