/*
 * Lists the actions recorded for a record's publish in one installed app. View reads the matching
 * rows of dramedex_publishtransactions in transaction id order, under the current identity, and
 * turns each row into an ActionInfo. The count goes into the message.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Unibase.Data.Enums;
using Unibase.Data.Expressions;
using Unibase.Data.Sorting;
using Unibase.Data.Sql;
using Unibase.Platform.Data;
using Unibase.Platform.Forms.Providers;
using Unibase.Platform.Managers;
using Unibase.Platform.Services;

namespace Dramedex.Publish.Managers
{
    // The publish transaction of a record: the actions its publish took (dramedex_publishtransactions), under the current identity.
    public class PublishTransactionManager : BaseManager
    {
        /// <summary>
        /// Always answers with success. A record with no rows gets an empty response and "0
        /// action(s)".
        /// </summary>
        public async Task<ActionResponse<FormActionResponse>> View(long installedAppId, long recordId)
        {
            var select = new Select("dramedex_publishtransactions").AllColumns()
                .Where(Exp.Eq("installedappid", installedAppId) & Exp.Eq("recordid", recordId))
                .OrderBy(new SortList { new Sort("publishtransactionid", SortOrder.Asc) });
            // The current identity is used, not a caller's request, so a caller cannot pass its
            // own identity or filters.
            var table = await GetDataTableAsync(new SelectRequest { Identity = MakeService.Current }, select, null);
            // PkValue is the record id, whether or not any rows are found.
            var response = new FormActionResponse { PkValue = recordId };
            foreach (DataRow row in table.Rows)
            {
                response.Add(new ActionInfo
                {
                    Id = Convert.ToInt64(row["publishtransactionid"]),
                    ActionName = Convert.ToString(row["actionname"]),
                    ActionPrimaryKey = row["actionprimarykey"] == DBNull.Value ? null : row["actionprimarykey"],
                    RowId = row["actionrowid"] == DBNull.Value ? null : row["actionrowid"],
                    ApiController = row["apicontroller"] == DBNull.Value ? null : Convert.ToString(row["apicontroller"]),
                    ApiControllerAction = row["apicontrolleraction"] == DBNull.Value ? null : Convert.ToString(row["apicontrolleraction"]),
                    Message = row["message"] == DBNull.Value ? null : Convert.ToString(row["message"])
                });
            }
            // The message carries the row count, for example "Publish transaction of record 7: 3
            // action(s)".
            return ActionResponse<FormActionResponse>.CreateSuccessResponse(
                "Publish transaction of record " + recordId + ": " + table.Rows.Count + " action(s)", response);
        }
    }
}
