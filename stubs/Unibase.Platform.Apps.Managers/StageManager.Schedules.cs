// Stand-in for the Bizgaze/Unibase platform: the stages of an app, a stage by id and the update of a stage schedule, under the current identity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Unibase.Data;
using Unibase.Platform.Apps.Infos;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;
using Unibase.Platform.Services;

namespace Unibase.Platform.Apps.Managers
{
    public partial interface IStageManager : IManager
    {
        Task<ActionResponse<Stage>> GetAsync(long stageId);
    }

    public partial class StageManager : BaseManager, IStageManager
    {
        private const string StageColumns = "SELECT s.stageid, s.stagename, s.installedappid, " +
            "(SELECT min(w.workflowscheduleid) FROM unibase_workflowschedules w WHERE w.stageid = s.stageid) AS workflowscheduleid FROM unibase_stages s ";

        // The stages of the installed app, in id order.
        public ActionResponse<IEnumerable<Stage>> List(long? installedAppId, Guid? installedAppToken, long? appId, long? installedForPartnerId)
        {
            if (installedAppId == null)
                return ActionResponse<IEnumerable<Stage>>.CreateErrorResponse("404", "No installed app");
            var stages = UnibaseData.MapRows<Stage>(UnibaseData.Query(UnibaseData.Connection(MakeService.Current),
                StageColumns + "WHERE s.installedappid = @installedappid ORDER BY s.stageid",
                new List<Parameter> { new Parameter("@installedappid", installedAppId) }));
            return ActionResponse<IEnumerable<Stage>>.CreateSuccessResponse("Success", stages);
        }

        // The stage by id; an error where there is none.
        public Task<ActionResponse<Stage>> GetAsync(long stageId)
        {
            var stage = UnibaseData.MapRows<Stage>(UnibaseData.Query(UnibaseData.Connection(MakeService.Current),
                StageColumns + "WHERE s.stageid = @stageid", new List<Parameter> { new Parameter("@stageid", stageId) })).FirstOrDefault();
            return Task.FromResult(stage == null
                ? ActionResponse<Stage>.CreateErrorResponse("404", "Stage " + stageId + " not found")
                : ActionResponse<Stage>.CreateSuccessResponse("Success", stage));
        }

        // Moves the stage schedule of the installed app (stages_actschedule_<installedAppId>) on: its status, stage, description,
        // approval state, assignee and extensions. An error where there is no such schedule.
        public Task<ActionResponse<StageSchedule>> UpdateSchedule(long installedAppId, Guid? installedAppToken, long? appId, object stageScheduleId,
            NextWorkflowStageInputs inputs)
        {
            var connection = UnibaseData.Connection(MakeService.Current);
            var table = "stages_actschedule_" + installedAppId;
            var modified = DateTime.Now;
            var changed = UnibaseData.Execute(connection,
                "UPDATE " + table + " SET schedulestatus = @schedulestatus, stageid = coalesce(@stageid, stageid), description = @description, " +
                "approvalstate = coalesce(@approvalstate, approvalstate), assigneduserid = coalesce(@assigneduserid, assigneduserid), " +
                "workflowscheduleid = coalesce(@workflowscheduleid, workflowscheduleid), tablename = @tablename, formdataextension = @formdataextension, " +
                "modifieddate = @modifieddate WHERE stagescheduleid = @stagescheduleid",
                new List<Parameter>
                {
                    new Parameter("@schedulestatus", inputs.ScheduleStatus),
                    new Parameter("@stageid", inputs.StageId),
                    new Parameter("@description", inputs.Description),
                    new Parameter("@approvalstate", inputs.ApprovalState),
                    new Parameter("@assigneduserid", inputs.AssignedUserId),
                    new Parameter("@workflowscheduleid", inputs.WorkflowScheduleId),
                    new Parameter("@tablename", inputs.TableName),
                    new Parameter("@formdataextension", inputs.FormDataExtension),
                    new Parameter("@modifieddate", modified),
                    new Parameter("@stagescheduleid", stageScheduleId)
                });
            if (changed == 0)
                return Task.FromResult(ActionResponse<StageSchedule>.CreateErrorResponse("404", "Stage schedule " + stageScheduleId + " not found"));
            var schedule = new StageSchedule
            {
                ScheduleStatus = inputs.ScheduleStatus,
                Description = inputs.Description,
                ModifiedDate = modified
            };
            return Task.FromResult(ActionResponse<StageSchedule>.CreateSuccessResponse("Stage schedule updated", schedule));
        }
    }
}
