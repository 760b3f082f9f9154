// Stand-in for the Bizgaze/Unibase platform: runs a task that a provider hands over (here at once, and waits for it).
using System;
using System.Threading.Tasks;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;

namespace Unibase.Platform.Reminders.Managers
{
    public partial interface IReminderManager : IManager
    {
        Task<ActionResponse> RunUnibaseTaskAsync<T>(ActionRequest request, string taskName, Func<T> task, bool runInBackground, long installedAppId);
    }

    public partial class ReminderManager : BaseManager, IReminderManager
    {
        // Runs the task; where it gives a Task, waits for it. The task's own response is the answer where it gives one.
        public async Task<ActionResponse> RunUnibaseTaskAsync<T>(ActionRequest request, string taskName, Func<T> task, bool runInBackground, long installedAppId)
        {
            object result = task();
            if (result is Task running)
            {
                await running;
                var property = running.GetType().GetProperty("Result");
                result = property == null || property.PropertyType.Name == "VoidTaskResult" ? null : property.GetValue(running);
            }
            if (result is ActionResponse response)
                return response;
            return ActionResponse.CreateSuccessResponse(taskName + " completed", result);
        }
    }
}
