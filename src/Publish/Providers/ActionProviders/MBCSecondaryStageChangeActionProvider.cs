/*
 * Mirrors a stage change made on a lead record into the data reached through an admin identity of
 * the record's owner, which the code calls primary. OnChangedAsync finds the lead by version guid
 * using the caller's request and generates the owner's admin identity from its ownerid. It maps
 * the caller's installed app to the primary one by uniqueid, and maps the old and new stage ids to
 * primary stages through the refstatusid of their stage status. It then calls
 * IStageManager.ChangeStageAsync on the primary side with StopLoop set, the same flag this method
 * checks before doing any work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Unibase.Platform.Data;
using Unibase.Platform.Forms.Providers;
using Unibase.Platform.Keys;
using Bizgaze.Transact.Helpers;
using Unibase.Data.Sql;
using Bizgaze.Transact.Constants;
using Unibase.Platform.Objects;
using System.Security.Cryptography;
using Bizgaze.Transact.Services;
using Unibase.Data.Enums;
using Unibase.Core.Helpers;
using Bizgaze.Transact.Helpers.MSWordHelper;
using Bizgaze.Transact.Helpers.PDFHelper;
using Bizgaze.Transact.Helpers.ImageHelper;
using Unibase.Platform.Files.Requests;
using Bizgaze.Transact.Helpers.HTMLHelper;
using Unibase.Core.Constants;
using Unibase.Data;
using Unibase.Dependency;
using Unibase.Platform.Common.Managers;
using Unibase.Core.Logger;
using Newtonsoft.Json.Linq;
using System.Dynamic;
using Unibase.Platform.Security.Managers;
using Unibase.Security;
using Bizgaze.CRM.Constants;
using Unibase.Data.Expressions;
using System.Reflection.Emit;
using Unibase.Platform.Apps.Managers;
using Unibase.Platform.Apps.Requests;
using Unibase.Platform.Files.Infos;
using Unibase.Platform.Files.Managers;
using Unibase.Platform.Files.Providers;
using Bizgaze.CRM.Helpers;
using Bizgaze.CRM.Services;
using Dramedex.Managers.Interfaces;
using Dramedex.Helpers;
using Dramedex.Models.ResponseModels;
using Dramedex.Models.RequestModels;
using Dramedex.Managers;
using Dramedex.zzCustomer.Helpers;
using Dramedex.Data.ResponseObjects;
using Bizgaze.Paybacks.Helpers;
using Dramedex.Providers.DocumentProviders;

namespace Dramedex.Publish.Providers.ActionProviders
{
    public class MBCSecondaryStageChangeActionProvider : BaseDocPropertyActionProvider, IDocPropertyActionProvider
    {
        #region Properties

        public string ControllerClass
        {
            get { return "Dramedex.Providers.ActionProviders.MBCSecondaryStageChangeActionProvider"; }
        }

        public string FormActionName
        {
            get { return "MBCSecondaryStageChange"; }
        }


        public string Description
        {
            get { return "MBCSecondaryStageChange ActionProvider"; }
        }


        public int ActionType
        {
            get
            {
                return 2;
            }
        }

        public UniqueKey UniqueId
        {
            get { return Transact.Actions.MBCSecondaryStageChange; }
        }

        public List<UniqueKey> AppliedApps
        {
            get
            {
                return new List<UniqueKey> { (Transact.Actions.MBCSecondaryStageChange) };
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Versionguid identifies the changed record, and OldId and NewId are stage ids in the
        /// caller's installed app; each mismatch in the mapping ends the method with an error
        /// response before any stage is changed.
        /// </summary>
        public async Task<Unibase.Platform.Data.ActionResponse> OnChangedAsync(ActionRequest request, DocPropertyActionObj obj)
        {
            var Versionguid = obj.Versionguid;
            var OldId = obj.OldId;
            var NewId = obj.NewId;
            // Without AutomationSettings StopLoop stays false and the mirroring runs.
            var StopLoop = false;
            if(request.AutomationSettings != null)
            {
                StopLoop = request.AutomationSettings.StopLoop;
            }
            if (!StopLoop)
            {


                SelectRequest sRequest = SelectRequest.FromRequest(request);

                IStageManager stageManager = DependencyConfig.Resolve<IStageManager>();

                // The versionguid must match a lead row, because ownerid and installedappid are
                // read from the first row without a count check.
                var sql = new Select()
                           .From(new[] {
                    "bizgazemobil_mbcmccmtcleads"
                           }).AllColumns()
                           .Where(Exp.Eq("bizgazemobil_mbcmccmtcleads.versionguid", Versionguid));
                var parameters = sql.GetParameters(SqlDialect.Default());

                var dt = await GetDataTableAsync(sRequest, sql, parameters);

                int owner_id = Convert.ToInt32(dt.Rows[0]["ownerid"]);
                var _userManager = DependencyConfig.Resolve<Unibase.Platform.Common.Managers.IUserManager>();
                var admin_RRequest = new Unibase.Platform.Data.ActionRequest { Identity = request.Identity, IsCommonRequest = true };
                // The admin identity is built from the lead's ownerid, and Primary_arequest and
                // Primary_srequest carry it for every primary lookup and for the final stage
                // change.
                var primaryIdentity = await _userManager.GenerateAdminAuthenticationAsync(owner_id);
                var Primary_arequest = new ActionRequest { Identity = primaryIdentity };
                var Primary_srequest = SelectRequest.FromRequest(Primary_arequest);
                var installedappid = Convert.ToInt64(dt.Rows[0]["installedappid"]);
                var sql_installedapp = new Select()
                           .From(new[] {
                    "unibase_installedapps"
                           }).AllColumns()
                           .Where(Exp.Eq("unibase_installedapps.installedappid", installedappid));
                var sqlParams_installedapp = sql_installedapp.GetParameters(SqlDialect.Default());

                // If the installed app id is not found, installedappuniqueid stays empty and the
                // primary lookup below searches for an empty uniqueid.
                var dt_installedapp = await GetDataTableAsync(sRequest, sql_installedapp, sqlParams_installedapp);
                string installedappuniqueid = "";
                if (dt_installedapp.Rows.Count > 0)
                {
                    installedappuniqueid = dt_installedapp.Rows[0]["uniqueid"].ToString();
                }
                var sql_installedapp_primary = new Select()
                         .From(new[] {
                    "unibase_installedapps"
                         }).AllColumns()
                         .Where(Exp.Eq("unibase_installedapps.uniqueid", installedappuniqueid));
                var sqlParams_installedapp_primary = sql_installedapp_primary.GetParameters(SqlDialect.Default());

                // The primary installed app is found by the shared uniqueid, since the numeric
                // installedappid can differ between the two sides.
                var dt_installedapp_primary = await GetDataTableAsync(Primary_srequest, sql_installedapp_primary, sqlParams_installedapp_primary);
                long primaryinstalledappid = 0;
                if (dt_installedapp_primary.Rows.Count > 0)
                {
                    var Data_PrimaryInstallAppUniqueId = dt_installedapp_primary.Rows[0]["uniqueid"];
                    
                    // The returned uniqueid is compared again with Object.Equals, and both a
                    // mismatch and an empty result end with "Installedapp Does not Match".
                    if (Object.Equals(installedappuniqueid, Data_PrimaryInstallAppUniqueId))
                    {
                        primaryinstalledappid = Convert.ToInt64(dt_installedapp_primary.Rows[0]["installedappid"]);
                    }
                    else
                    {
                        return ActionResponse.CreateErrorResponse("1", "Installedapp Does not Match");

                    }
                    

                }
                else
                {
                    return ActionResponse.CreateErrorResponse("1", "Installedapp Does not Match");
                }



                // The old stage is read in the caller's installed app, and its refstatusid is the
                // key shared with the primary side; with no row it stays 0.
                var sql_oldstage = new Select()
                            .From(new[] {
                    "unibase_stages"
                            }).InnerJoin("unibase_stagestatus", Exp.EqColumns("unibase_stages.stagestatusid", "unibase_stagestatus.stagestatusid"))
                            .Columns("unibase_stagestatus.refstatusid", "unibase_stages.stagename")
                            .Where(Exp.Eq("unibase_stages.stageid", OldId))

                            .Where(Exp.Eq("unibase_stages.installedappid", installedappid));
                var sqlParams_oldstage = sql_oldstage.GetParameters(SqlDialect.Default());

                var dt_oldstage = await GetDataTableAsync(sRequest, sql_oldstage, sqlParams_oldstage);
                int sec_stagestatusid = 0;
                if (dt_oldstage.Rows.Count > 0)
                {
                    sec_stagestatusid = Convert.ToInt32(dt_oldstage.Rows[0]["refstatusid"]);
                }

                // Finds the primary stage whose status carries the same refstatusid in the primary
                // app, e.g. old stage 15 with refstatusid 3 maps to the primary stage with
                // refstatusid 3, say stage 102, so old_stage_id becomes 102.
                var sql_Primaryoldstage = new Select()
                           .From(new[] {
                    "unibase_stages"
                           }).InnerJoin("unibase_stagestatus", Exp.EqColumns("unibase_stages.stagestatusid", "unibase_stagestatus.stagestatusid"))
                           .Columns("unibase_stagestatus.refstatusid", "unibase_stages.stagename", "unibase_stages.stageid")
                           .Where(Exp.Eq("unibase_stagestatus.refstatusid", sec_stagestatusid))
                           .Where(Exp.Eq("unibase_stages.installedappid", primaryinstalledappid));
                var sqlParams_Primaryoldstage = sql_Primaryoldstage.GetParameters(SqlDialect.Default());

                var dt_Primaryoldstage = await GetDataTableAsync(Primary_srequest, sql_Primaryoldstage, sqlParams_Primaryoldstage);
                long old_stage_id = 0;
                // Unlike the new stage, a missing primary old stage is allowed and leaves
                // old_stage_id at 0.
                if (dt_Primaryoldstage.Rows.Count > 0)
                {
                    var Data_stagestatusid = Convert.ToInt32(dt_Primaryoldstage.Rows[0]["refstatusid"]);
                    if (sec_stagestatusid == Data_stagestatusid)
                    {
                        old_stage_id = Convert.ToInt64(dt_Primaryoldstage.Rows[0]["stageid"]);
                    }
                    else
                    {
                        return ActionResponse.CreateErrorResponse("1", "stage Does not Match");

                    }
                }



                // The new stage goes through the same refstatusid mapping as the old stage; an
                // unknown NewId leaves newstagestatusid at 0.
                var sql_newstage = new Select()
                            .From(new[] {
                    "unibase_stages"
                            }).InnerJoin("unibase_stagestatus", Exp.EqColumns("unibase_stages.stagestatusid", "unibase_stagestatus.stagestatusid"))
                            .Columns("unibase_stagestatus.refstatusid", "unibase_stages.stagename")
                            .Where(Exp.Eq("unibase_stages.stageid", NewId))

                            .Where(Exp.Eq("unibase_stages.installedappid", installedappid));
                var sqlParams_newstage = sql_newstage.GetParameters(SqlDialect.Default());

                var dt_newstage = await GetDataTableAsync(sRequest, sql_newstage, sqlParams_newstage);
                int newstagestatusid = 0;
                if (dt_newstage.Rows.Count > 0)
                {
                    newstagestatusid = Convert.ToInt32(dt_newstage.Rows[0]["refstatusid"]);
                }

                var sql_Primarynewstage = new Select()
                           .From(new[] {
                    "unibase_stages"
                           }).InnerJoin("unibase_stagestatus", Exp.EqColumns("unibase_stages.stagestatusid", "unibase_stagestatus.stagestatusid"))
                           .Columns("unibase_stagestatus.refstatusid", "unibase_stages.stagename", "unibase_stages.stageid")
                           .Where(Exp.Eq("unibase_stagestatus.refstatusid", newstagestatusid))
                           .Where(Exp.Eq("unibase_stages.installedappid", primaryinstalledappid));
                var sqlParams_Primarynewstage = sql_Primarynewstage.GetParameters(SqlDialect.Default());

                var dt_Primarynewstage = await GetDataTableAsync(Primary_srequest, sql_Primarynewstage, sqlParams_Primarynewstage);
                long newstageid = 0;
                // Here a missing primary stage is an error, so the change only goes ahead when the
                // target stage exists on the primary side.
                if (dt_Primarynewstage.Rows.Count > 0)
                {
                    var Data_stagestatusid = Convert.ToInt32(dt_Primarynewstage.Rows[0]["refstatusid"]);
                    if (newstagestatusid == Data_stagestatusid)
                    {
                        newstageid = Convert.ToInt64(dt_Primarynewstage.Rows[0]["stageid"]);
                    }
                    else
                    {
                        return ActionResponse.CreateErrorResponse("1", "stage Does not Match");

                    }
                }
                else
                {
                    return ActionResponse.CreateErrorResponse("1", "stage Does not Match");
                }


                // The primary record is addressed by the same version guid as the caller's record,
                // with both stage ids and the app id taken from the primary side.
                ChangeStage changestage = new ChangeStage()
                {
                    VersionGuid = Versionguid,
                    StageId = newstageid,
                    InstalledAppId = primaryinstalledappid,
                    OldStageId= old_stage_id
                };

                // AutomationSettings is created if absent so that StopLoop can be set on the
                // request that drives the primary change.
                if (Primary_arequest.AutomationSettings == null)
                {
                    Primary_arequest.AutomationSettings = new AutomationSettings();
                }
                Primary_arequest.AutomationSettings.StopLoop = true;

                // A non-success response from the stage manager is returned as is; only success
                // yields the fixed message.
                var changeResponse = await stageManager.ChangeStageAsync(Primary_arequest, changestage);
                if (changeResponse.Status != ResponseStatus.Success)
                    return changeResponse;

                return Unibase.Platform.Data.ActionResponse.CreateSuccessResponse("stage changed Successfully", null);
            }
            else
            {
                // With StopLoop set nothing is queried or changed, and the method still reports
                // success.
                return Unibase.Platform.Data.ActionResponse.CreateSuccessResponse("Action Was Disabled By Stop Loop", null);

            }



        }
        #endregion
        /// <summary>
        /// Returns null without any work, so this provider acts only through OnChangedAsync.
        /// </summary>
        public async Task<ActionResponse> OnChangingAsync(ActionRequest request, DocPropertyActionObj obj)
        {



            return null;

        }
    }
}
