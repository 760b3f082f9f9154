/*
 * Contract for updating cases from a dynamic ExpandoObject payload, with the outcome returned as
 * an ActionResponse.
 */
using Unibase.Platform.Data;
using Unibase.Platform.Managers;
using System.Dynamic;
using System.Threading.Tasks;

namespace Dramedex.Managers
{
    public interface ICasesManager
    {
        Task<ActionResponse> UpdateCasesAsync(ActionRequest request, ExpandoObject obj);
    }
}
