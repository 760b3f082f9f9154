// Stand-in for the Bizgaze/Unibase platform: the helpers of providers on requests, values and calls.
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Unibase.Data;
using Unibase.Dependency;
using Unibase.Platform.Data;
using Unibase.Platform.Users.Helpers;

namespace Unibase.Platform.Objects.Helpers
{
    public static partial class ObjectHelpers
    {
        // The service of the container.
        public static T GetService<T>(this ActionRequest request) => DependencyConfig.Resolve<T>();

        // The request's parameter of that name as T, or T's default.
        public static T GetParameter<T>(this ActionRequest request, string name) =>
            request.Parameters.TryGetValue(name, out var value) ? ConvertTo<T>(value) : default;

        public static ActionRequest SetParameters(this ActionRequest request, IDictionary<string, object> parameters)
        {
            foreach (var pair in parameters)
                request.Parameters[pair.Key] = pair.Value;
            return request;
        }

        // A request of the same identity for the calls of another app.
        public static ActionRequest ForkUrApp(this ActionRequest request) => new ActionRequest(request);

        // The branches of the request's user.
        public static List<Branch> GetBranches(this ActionRequest request) =>
            UserManager.Branches(UnibaseData.Connection(request.Identity), request.Identity.UserId);

        // The call as it is, run on the app's own side.
        public static Task<T> Fork<T>(this Task<T> call) => call;

        // The manager as it is, for the CRM's data.
        public static T ForkForCRM<T>(this T manager) => manager;

        // The value of that key as T; T's default where the key is missing or empty.
        public static T GetValue<T>(this IDictionary<string, object> values, string key) =>
            values != null && values.TryGetValue(key, out var value) ? ConvertTo<T>(value) : default;

        public static IDictionary<string, object> SetValue(this IDictionary<string, object> values, string key, object value)
        {
            values[key] = value;
            return values;
        }

        public static bool IsNull(this object value) => value == null || value == DBNull.Value || (value is string text && string.IsNullOrWhiteSpace(text));

        // The values of the object by key.
        public static IDictionary<string, dynamic> ToKeyValue(this ExpandoObject values) =>
            new Dictionary<string, dynamic>(values, StringComparer.Ordinal);

        private static T ConvertTo<T>(object value)
        {
            if (value.IsNull())
                return default;
            if (value is T typed)
                return typed;
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (target == typeof(string))
                return (T)(object)(value is IConvertible ? Convert.ToString(value, CultureInfo.InvariantCulture) : JsonConvert.SerializeObject(value));
            if (target.IsPrimitive || target == typeof(decimal) || target == typeof(DateTime))
                return (T)UnibaseData.ToValue(value, target);
            return JToken.FromObject(value).ToObject<T>();
        }
    }
}
