// The start: dotnet run --project examples/Host -- request.json
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dramedex.Host
{
    public static class Program
    {
        /// <summary>
        /// Returns 2 for a wrong argument count, 1 when the answer's status is not "Success", and 0
        /// otherwise. The request path is made absolute so that its folder resolves the request's
        /// relative file names.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: dotnet run --project examples/Host -- <request.json>");
                return 2;
            }
            var path = Path.GetFullPath(args[0]);
            var request = JObject.Parse(File.ReadAllText(path));
            var answer = HostRunner.RunAsync(request, Path.GetDirectoryName(path)).GetAwaiter().GetResult();
            Console.WriteLine(answer.ToString(Formatting.Indented));
            return answer.Value<string>("status") == "Success" ? 0 : 1;
        }
    }
}
