// Stand-in for the Bizgaze/Unibase platform: the stages of installed apps and the stage change of a record.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Unibase.Data;
using Unibase.Data.Enums;
using Unibase.Data.Expressions;
using Unibase.Data.Sorting;
using Unibase.Data.Sql;
using Unibase.Platform.Apps.Infos;
using Unibase.Platform.Apps.Requests;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;

namespace Unibase.Platform.Apps.Managers
{
    public partial interface IStageManager : IManager
    {
        Task<SelectResponse<Stage>> GetStageAsync(SelectRequest request, long stageId);
        Task<SelectResponse<Stage>> GetStageAsync(SelectRequest request, long installedAppId, string stageName);
        Task<SelectResponse<Stage>> GetStageByStageStatusAsync(SelectRequest request, long installedAppId, string stageStatusName);
        Task<ActionResponse> ChangeStageAsync(ActionRequest request, ChangeStage changeStage);
    }

    public partial class StageManager : BaseManager, IStageManager
    {
        public Task<SelectResponse<Stage>> GetStageAsync(SelectRequest request, long stageId) =>
            FirstStageAsync(request, Exp.Eq("s.stageid", stageId));

        public Task<SelectResponse<Stage>> GetStageAsync(SelectRequest request, long installedAppId, string stageName) =>
            FirstStageAsync(request, Exp.Eq("s.installedappid", installedAppId) & Exp.Eq("s.stagename", stageName));

        // The first stage of the app whose stage status has the name given (e.g. "Draft").
        public Task<SelectResponse<Stage>> GetStageByStageStatusAsync(SelectRequest request, long installedAppId, string stageStatusName) =>
            FirstStageAsync(request, Exp.Eq("s.installedappid", installedAppId) & Exp.Eq("ss.stagestatusname", stageStatusName));

        // Moves the record whose version guid is given, in the table of the installed app, to the stage given, and records the change.
        // The stage change that the platform makes here runs no doc property action back: with AutomationSettings.StopLoop set
        // (as the plug-in sets it) that is what the platform does as well, so a provider that changes a stage is not re-entered.
        public async Task<ActionResponse> ChangeStageAsync(ActionRequest request, ChangeStage changeStage)
        {
            var connection = GetConnection(request);
            var apps = UnibaseData.MapRows<InstalledApp>(UnibaseData.Query(connection,
                "SELECT * FROM unibase_installedapps WHERE installedappid = @installedappid",
                new List<Parameter> { new Parameter("@installedappid", changeStage.InstalledAppId) }));
            var app = apps.FirstOrDefault();
            if (app == null || string.IsNullOrEmpty(app.TableName))
                return ActionResponse.CreateErrorResponse("1", "Installed app not found");
            var stage = (await GetStageAsync(SelectRequest.FromRequest(request), changeStage.StageId)).Result;
            if (stage == null || stage.InstalledAppId != changeStage.InstalledAppId)
                return ActionResponse.CreateErrorResponse("1", "Stage not found");
            var update = new Update(app.TableName)
                .Values(new Dictionary<string, object> { { "stageid", changeStage.StageId } })
                .Where(Exp.Eq("versionguid", changeStage.VersionGuid));
            var changed = UnibaseData.Execute(connection, update.ToString(), update.GetParameters(SqlDialect.Default()));
            if (changed == 0)
                return ActionResponse.CreateErrorResponse("1", "Record not found");
            var stopLoop = request.AutomationSettings != null && request.AutomationSettings.StopLoop;
            UnibaseData.Execute(connection,
                "INSERT INTO unibase_stagechanges (installedappid, versionguid, oldstageid, stageid, stoploop) VALUES (@installedappid, @versionguid, @oldstageid, @stageid, @stoploop)",
                new List<Parameter>
                {
                    new Parameter("@installedappid", changeStage.InstalledAppId),
                    new Parameter("@versionguid", changeStage.VersionGuid),
                    new Parameter("@oldstageid", changeStage.OldStageId),
                    new Parameter("@stageid", changeStage.StageId),
                    new Parameter("@stoploop", stopLoop)
                });
            return ActionResponse.CreateSuccessResponse("Stage changed to " + stage.StageName, stage);
        }

        private async Task<SelectResponse<Stage>> FirstStageAsync(SelectRequest request, Exp condition)
        {
            var select = new Select().From("unibase_stages s")
                .InnerJoin("unibase_stagestatus ss", Exp.EqColumns("ss.stagestatusid", "s.stagestatusid"))
                .Columns("s.stageid", "s.stagename", "s.installedappid", "ss.refstatusid")
                .Where(condition)
                .OrderBy(new SortList { new Sort("s.stageid", SortOrder.Asc) });
            var table = await GetDataTableAsync(request, select, null);
            var stage = UnibaseData.MapRows<Stage>(table).FirstOrDefault();
            return SelectResponse<Stage>.CreateSuccessResponse(stage == null ? "Stage not found" : "Success", stage);
        }
    }
}
