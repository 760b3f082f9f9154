/*
 * Renews a lead by moving it back to its "Draft" stage in the caller's data and again in the
 * secondary data, then writing new agreement dates into the secondary copy. ExecuteAsync reads the
 * lead id and both dates from the form's RequestObj. It reads the lead's stage, installed app and
 * version guid on each side, looks up that app's Draft stage through IStageManager and changes the
 * stage with StopLoop set. The order is caller side, secondary side, then a direct SQL update of
 * agreementstartdate and agreementenddate on the secondary connection.
 */
using System;
using System.Collections.Generic;
using Bizgaze.Transact.Helpers;
using Dramedex.Managers.Interfaces;
using System.Data;
using System.Dynamic;
using Unibase.Data;
using Unibase.Data.Sql;
using Unibase.Dependency;
using Unibase.Platform.Common.Managers;
using Unibase.Platform.Data;
using Unibase.Data.Enums;
using Unibase.Platform.Forms.Providers;
using Unibase.Platform.Keys;
using Unibase.Platform.Objects;
using System.Threading.Tasks;
using Unibase.Data.Expressions;
using Bizgaze.CRM.Services;
using Bizgaze.Transact.Services;
using Unibase.Platform.Managers;
using Dramedex.Helpers;
using Unibase.Platform.Apps.Requests;
using Unibase.Platform.Apps.Managers;

namespace Dramedex.Publish.Providers.ActionProviders
{
    public class RenewalForMBCLeadActionProvider : BaseFormActionProvider, IFormActionProvider
    {
        #region Properties

        public string ControllerClass
        {
            get { return "Dramedex.Providers.ActionProviders.RenewalForMBCLeadActionProvider"; }
        }

        public string FormActionName
        {
            get { return "LeadRenewal"; }
        }

        public string Description
        {
            get { return "LeadRenewal ActionProvider"; }
        }


        public UniqueKey UniqueId
        {
            get
            {
                return Transact.Actions.LeadRenewal;
            }
        }

        public int ActionType
        {
            get
            {
                return 2;
            }
        }

        public List<UniqueKey> AppliedApps
        {
            get
            {
                return new List<UniqueKey> { Transact.Actions.LeadRenewal };
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The same mbcmccmtcleadid is used to find the lead on both sides, so the two copies must
        /// share that id.
        /// </summary>
        public async Task<ActionResponse<FormActionResponse>> ExecuteAsync(ActionRequest request, FormActionProviderObject providerObject)
        {
            var id = providerObject.IdValue;
            ExpandoObject obj = providerObject.RequestObject;
            var resValueList = providerObject.DocParametersList;
            var defaultPKValue = providerObject.DefaultPKValue;

            SelectRequest sRequest = SelectRequest.FromRequest(request);
            
            // Two secondary requests are built on the caller's identity with IsSecDataEnabled, and
            // each gets its own generated secondary identity; sec_sRequest serves the reads and
            // sec_aRequest the stage change and the connection.
            var sec_aRequest = new ActionRequest { Identity = request.Identity };
            sec_aRequest.IsSecDataEnabled = true;
            SelectRequest sec_sRequest = SelectRequest.FromRequest(sec_aRequest);
            var _UserManager = DependencyConfig.Resolve<IUserManager>();

            sec_aRequest.Identity = await _UserManager.GenerateSecondaryIdentityAsync(sec_aRequest);
            sec_sRequest.Identity = await _UserManager.GenerateSecondaryIdentityAsync(sec_sRequest);



            var requestdata = ((IDictionary<string, object>)(((IDictionary<string, object>)obj)["RequestObj"]));
            long old_stageid = 0;
            long installedappid=0;
            string versionguid = "";
            IStageManager stageManager = DependencyConfig.Resolve<IStageManager>();

            // The lead id must convert to a whole number, and the two dates stay text until
            // Convert.ToDateTime parses them with the current culture when the update is built.
            var mbcmccmtcleadval = requestdata["mbcmccmtcleadid"].ToString();
            string mbcmccmtcleadidstr = Convert.ChangeType(mbcmccmtcleadval, typeof(object)).ToString();
            long mbcmccmtcleadid = Convert.ToInt64(mbcmccmtcleadidstr);
            string startdate = Convert.ChangeType(requestdata["agreementstartdate"].ToString(), typeof(object)).ToString();
            string enddate = Convert.ChangeType(requestdata["agreementenddate"].ToString(), typeof(object)).ToString();

           

            // With no matching row the stage id and installed app id stay 0 and the version guid
            // stays empty, and the Draft lookup then runs for app 0.
            var sql = new Select()
                       .From(new[] {
                    "bizgazemobil_mbcmccmtcleads"
                       }).AllColumns()
                       .Where(Exp.Eq("bizgazemobil_mbcmccmtcleads.mbcmccmtcleadid", mbcmccmtcleadid));
            var parameters = sql.GetParameters(SqlDialect.Default());

            var dt = await GetDataTableAsync(sRequest, sql, parameters);
            if (dt.Rows.Count > 0)
            {
               old_stageid =Convert.ToInt64(dt.Rows[0]["stageid"]);
                 installedappid = Convert.ToInt64(dt.Rows[0]["installedappid"]);

                 versionguid= dt.Rows[0]["versionguid"].ToString();
            }
            // The target stage is looked up by its status name "Draft" within the lead's installed
            // app, and its StageId is read from the result.
            string StageStatusName = "Draft";
                var stage_info = await stageManager.GetStageByStageStatusAsync(sRequest, installedappid, StageStatusName);

            ChangeStage changestage = new ChangeStage()
            {
                VersionGuid = versionguid,
                StageId = stage_info.Result.StageId,
                InstalledAppId = installedappid,
                OldStageId = old_stageid
            };

            // StopLoop is set on the caller's own request object, so the flag is still set on that
            // request after this method returns.
            if (request.AutomationSettings == null)
            {
                request.AutomationSettings = new AutomationSettings();
            }
            request.AutomationSettings.StopLoop = true;
            // The response of this stage change is not checked, and the method goes on to the
            // secondary side whatever it reports.
            await stageManager.ChangeStageAsync(request, changestage);

            var sql_sec = new Select()
                       .From(new[] {
                    "bizgazemobil_mbcmccmtcleads"
                       }).AllColumns()
                       .Where(Exp.Eq("bizgazemobil_mbcmccmtcleads.mbcmccmtcleadid", mbcmccmtcleadid));
            var parameters_sec = sql.GetParameters(SqlDialect.Default());

            // The same lead is read again through the secondary request to take the secondary
            // copy's own stage, app and version guid.
            var dt_sec = await GetDataTableAsync(sec_sRequest, sql_sec, parameters_sec);

            long Sec_oldId=0;
            long Sec_installedappid=0;
            string sec_versionguid="";
            if (dt_sec.Rows.Count > 0)
            {
                Sec_oldId = Convert.ToInt64(dt_sec.Rows[0]["stageid"]);
                Sec_installedappid = Convert.ToInt64(dt_sec.Rows[0]["installedappid"]);

                sec_versionguid = dt_sec.Rows[0]["versionguid"].ToString();
            }
            // The Draft stage is looked up again in the secondary app, because stage ids are read
            // per side.
            var sec_stage_info = await stageManager.GetStageByStageStatusAsync(sec_sRequest, Sec_installedappid, StageStatusName);

            ChangeStage sec_changestage = new ChangeStage()
            {
                VersionGuid = sec_versionguid,
                StageId = sec_stage_info.Result.StageId,
                InstalledAppId = Sec_installedappid,
                OldStageId = Sec_oldId
            };
            if (sec_aRequest.AutomationSettings == null)
            {
                sec_aRequest.AutomationSettings = new AutomationSettings();
            }
            sec_aRequest.AutomationSettings.StopLoop = true;
            await stageManager.ChangeStageAsync(sec_aRequest, sec_changestage);


            // The connection comes from the secondary request, so the date update below runs
            // against the secondary data.
            var connInfo = GetConnection(sec_aRequest);

            // Both dates are written as yyyy-MM-dd, so any time of day in the submitted value is
            // dropped.
            var scripttoExecute = $"update bizgazemobil_mbcmccmtcleads set agreementstartdate='" + Convert.ToDateTime(startdate).ToString("yyyy-MM-dd") + "',agreementenddate='" + Convert.ToDateTime(enddate).ToString("yyyy-MM-dd") + "' where mbcmccmtcleadid=" + mbcmccmtcleadid.ToString();

            await _dbContext.ExecuteAsync(connInfo, scripttoExecute, InstructionType.Sql);

            // PkValue is the form's DefaultPKValue and Obj is null, so the form's own save result
            // passes through.
            var finalObj = new FormActionResponse { Obj = null, PkValue = defaultPKValue };

            return ActionResponse<FormActionResponse>.CreateSuccessResponse("success", finalObj);
        }

        #endregion
    }
}
