// Stand-in for the Bizgaze/Unibase platform: the helpers of app providers (doc parameter values, dates, schedules, instant applications).
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using Newtonsoft.Json;
using Unibase.Data;
using Unibase.Platform.Data;
using Unibase.Platform.Forms.Infos;
using Unibase.Platform.Forms.Providers;
using Unibase.Platform.Forms.Requests;

namespace Unibase.Platform.Services
{
    public static partial class AppsHelpers
    {
        // Which kind of schedule a new sale makes.
        public static bool UserScheduleMobile = true;
        public static bool UserScheduleMobile_VBR = false;
        public static bool UserScheduleMobile_Telecom = false;

        // The value of a doc property in the posted doc parameters (the doc parameter of the property's doc type), or null.
        public static object GetObjectValue(List<DocParameter> docParameters, DocProperty property)
        {
            if (docParameters == null || property == null)
                return null;
            var docParameter = docParameters.Find(x => string.Equals(x.DocType, property.DocTypeName, StringComparison.OrdinalIgnoreCase));
            if (docParameter == null)
                return null;
            IDictionary<string, object> values = docParameter.Parameters;
            var key = values.Keys.FirstOrDefault(k => string.Equals(k, property.DocPropertyName, StringComparison.OrdinalIgnoreCase));
            return key == null ? null : values[key];
        }

        // The id value of a doc property in the posted doc parameters, 0 where there is none.
        public static long GetIDValue(List<DocParameter> docParameters, DocProperty property)
        {
            var value = GetObjectValue(docParameters, property);
            return value == null || string.IsNullOrWhiteSpace(value.ToString()) ? 0 : Convert.ToInt64(value);
        }

        public static DateTime GetCurrentDateTime() => DateTime.Now;

        public static DateTime GetCurrentUtcDate() => DateTime.UtcNow;

        // Now, moved by the amount in the unit (days, months or years).
        public static DateTime GetCurrentDateFromTime(string unit, int amount) => unit switch
        {
            "months" => DateTime.Now.AddMonths(amount),
            "years" => DateTime.Now.AddYears(amount),
            _ => DateTime.Now.AddDays(amount)
        };

        public static string GetMobileStageDescription(string description) =>
            string.IsNullOrWhiteSpace(description) ? "Verified from the mobile device" : description;

        // The schedules the user may take: those assigned to the user, or to nobody; all where no user is given.
        public static DataTable GetValidSchedule(DataTable schedules, long? stageId, long? installedForUserId, long? partnerId, long assignedUserId)
        {
            if (assignedUserId == 0 || !schedules.Columns.Contains("assigneduserid"))
                return schedules;
            var valid = schedules.Clone();
            foreach (DataRow row in schedules.Rows)
            {
                var assigned = row["assigneduserid"] == DBNull.Value ? 0 : Convert.ToInt64(row["assigneduserid"]);
                if (assigned == 0 || assigned == assignedUserId)
                    valid.ImportRow(row);
            }
            return valid;
        }

        // The table a schedule is created for: the controller's table, marked when the schedule is a mobile one.
        public static string GetCreateScheduleExtension(string apiController, string tableName, bool userScheduleMobile) =>
            userScheduleMobile ? tableName + ":mobile" : tableName;

        // The form data a schedule carries: the controller, table, row, key and the posted values.
        public static string GetCreateFormDataExtension(string apiController, IDictionary<string, object> values, string tableName, object rowId,
            object actionPrimaryKey, bool userScheduleMobile) =>
            JsonConvert.SerializeObject(new
            {
                controller = apiController,
                table = tableName,
                rowid = rowId,
                key = actionPrimaryKey,
                mobile = userScheduleMobile,
                data = values
            });

        // The instant applications of an action on a record of an installed app: each one's SQL run for the record, and its posted data.
        public static ActionResponse<List<SqlInfo>> InstantApplication(long installedAppId, string actionName, long recordId)
        {
            var connection = UnibaseData.Connection(MakeService.Current);
            var rows = UnibaseData.Query(connection,
                "SELECT * FROM unibase_instantapplications WHERE installedappid = @installedappid AND actionname = @actionname AND recordid = @recordid ORDER BY instantapplicationid",
                new List<Parameter> { new Parameter("@installedappid", installedAppId), new Parameter("@actionname", actionName), new Parameter("@recordid", recordId) });
            if (rows.Rows.Count == 0)
                return ActionResponse<List<SqlInfo>>.CreateErrorResponse("404", "No records found for " + actionName + " of record " + recordId);
            var infos = new List<SqlInfo>();
            foreach (DataRow row in rows.Rows)
            {
                var response = new FormActionResponse();
                var table = UnibaseData.Query(connection, Convert.ToString(row["specialsql"]), new List<Parameter> { new Parameter("@recordid", recordId) });
                response.SpecialFields[Convert.ToString(row["actionname"])] = table;
                var posted = row["posteddata"] == DBNull.Value ? null : Convert.ToString(row["posteddata"]);
                if (!string.IsNullOrWhiteSpace(posted))
                    response.PostedDatas.Add(JsonConvert.DeserializeObject<ExpandoObject>(posted));
                infos.Add(new SqlInfo { Id = Convert.ToInt64(row["instantapplicationid"]), Response = response });
            }
            return ActionResponse<List<SqlInfo>>.CreateSuccessResponse("Loaded", infos);
        }
    }

    // One instant application: its id and the answer it converts to.
    public partial class SqlInfo
    {
        public long Id { get; set; }
        public FormActionResponse Response { get; set; }

        public ActionResponse<T> ToConvertActionInfo<T>() where T : class =>
            ActionResponse<T>.CreateSuccessResponse("Loaded", Response as T);
    }
}
