/*
 * Saves DBP plannings and targets by copying each request onto its entity type and passing the
 * entity's properties not starting "__" to the repository as lowercased column values, with id 0
 * meaning insert. The monthly refresh reads the plannings of a target definition and finds, for
 * each, the target row with the same segment tag. It then writes each month's quantity as that
 * month's percentage of the planning's total. CopyTo and SaveEntityAsync are the steps both save
 * methods share.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Dramedex.Requests;
using Unibase.Data;
using Unibase.Data.Expressions;
using Unibase.Data.Sql;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;

namespace Dramedex.Managers
{
    public partial class DBPManager : BaseManager, IDBPManager
    {
        /// <summary>
        /// Lowercased, these name the target's percentage columns; with "qty" added, they name the
        /// planning's quantity columns, such as "marchqty".
        /// </summary>
        private static readonly string[] Months =
        {
            "January", "February", "March", "April", "May", "June",
            "July", "August", "September", "October", "November", "December"
        };

        // Saves each planning (insert, or update where PlanId is set) and answers the last one saved.
        public async Task<ActionResponse<Infos.DBPPlanning>> SaveDBPPlanningsAsync(ActionRequest arequest, List<Requests.DBPPlanning> reqlist)
        {
            // Null or empty input saves nothing.
            if (reqlist == null || reqlist.Count == 0)
                return ActionResponse<Infos.DBPPlanning>.CreateErrorResponse("1", "No DBP Planning to save");

            long planId = 0;
            foreach (var req in reqlist)
            {
                // CopyTo leaves "__" properties alone, so the id is set after the copy.
                var entity = CopyTo<Entities.DBPPlanning>(req);
                entity.__Id = req.PlanId;
                var saved = await SaveEntityAsync(arequest, entity.__Id, entity.__TableName, entity.__PkColumn, entity);
                // Stops at the first failed save; plannings before it have already been handed to
                // the repository.
                if (saved.Status != ResponseStatus.Success)
                    return ActionResponse<Infos.DBPPlanning>.CreateErrorResponse("1", saved.Message);
                // Overwritten on each pass, so only the last planning's id is kept for the answer.
                planId = saved.Result;
            }

            var srequest = new SelectRequest { Identity = arequest.Identity, IsSecDataEnabled = arequest.IsSecDataEnabled, IsCommonRequest = arequest.IsCommonRequest };
            var plan = await srequest.AddWhere("planid", planId).ExecuteAsync<Infos.DBPPlanning>();
            return ActionResponse<Infos.DBPPlanning>.CreateSuccessResponse("DBP Planning Saved Successfully", plan.Result);
        }

        // Saves a DBP target: insert, or update where DBPTargetId is set.
        public async Task<ActionResponse> SaveDBPTargetAsync(ActionRequest arequest, DBPTarget req)
        {
            if (req == null)
                return ActionResponse.CreateErrorResponse("1", "No DBP Target to save");

            // Uses the same copy-then-id order as the plannings.
            var entity = CopyTo<Entities.DBPTargetEntity>(req);
            entity.__Id = req.DBPTargetId;
            var saved = await SaveEntityAsync(arequest, entity.__Id, entity.__TableName, entity.__PkColumn, entity);
            if (saved.Status != ResponseStatus.Success)
                return ActionResponse.CreateErrorResponse("1", saved.Message);
            return ActionResponse.CreateSuccessResponse("DBP Target Saved Successfully", saved.Result);
        }

        // For each plan of the target definition: its total quantity spread over the months by the monthly
        // percentages of the DBP target of the same target definition and segment tag.
        public async Task RefreshDBPplansAsync(ActionRequest arequest, long TargetDefinitionId)
        {
            var srequest = SelectRequest.FromRequest(arequest);
            var plans = new Select().From("bizgazetm_dbp_targetplannings")
                .Columns("planid", "segmenttagid", "totalqty")
                .Where("targetdefinitionid", TargetDefinitionId);
            // Reads every planning of the definition, with its segment tag and total.
            var planTable = await GetDataTableAsync(srequest, plans, plans.GetParameters(SqlDialect.Default()));

            foreach (DataRow plan in planTable.Rows)
            {
                var target = new Select().From("bizgazetm_dbptargets")
                    .Columns(Months.Select(m => m.ToLower()).ToArray())
                    .Where(Exp.Eq("targetdefinitionid", TargetDefinitionId) & Exp.Eq("segmenttagid", plan["segmenttagid"]));
                var targetTable = await GetDataTableAsync(srequest, target, target.GetParameters(SqlDialect.Default()));
                // Plannings with no matching target keep their monthly quantities. Where several
                // rows match, only the first is read.
                if (targetTable.Rows.Count == 0)
                    continue;

                var totalQty = Convert.ToDecimal(plan["totalqty"]);
                var values = new Dictionary<string, object>();
                foreach (var month in Months)
                {
                    var percentage = Convert.ToDecimal(targetTable.Rows[0][month.ToLower()]);
                    // For example, a total of 1200 and a march value of 10 give marchqty 120. A
                    // NULL percentage makes Convert.ToDecimal throw.
                    values[month.ToLower() + "qty"] = totalQty * percentage / 100;
                }
                _repository.Execute(arequest, new Update("bizgazetm_dbp_targetplannings").Values(values)
                    .Where(Exp.Eq("planid", plan["planid"])));
            }
        }

        /// <summary>
        /// Fills every writable target property not starting "__" from the source property of the
        /// same name, ignoring case, but only where the types are exactly equal. A long source is
        /// therefore not copied to a long? target.
        /// </summary>
        private static T CopyTo<T>(object source) where T : new()
        {
            var target = new T();
            var sourceProperties = source.GetType().GetProperties().ToDictionary(p => p.Name, StringComparer.OrdinalIgnoreCase);
            foreach (var property in typeof(T).GetProperties().Where(p => p.CanWrite && !p.Name.StartsWith("__")))
            {
                if (sourceProperties.TryGetValue(property.Name, out var sourceProperty) && sourceProperty.PropertyType == property.PropertyType)
                    property.SetValue(target, sourceProperty.GetValue(source));
            }
            return target;
        }

        /// <summary>
        /// Columns are every property not starting "__", lowercased. The key column is then set to
        /// id, id 0 marks an insert, and the audit is skipped.
        /// </summary>
        private static Task<ActionResponse<long>> SaveEntityAsync(ActionRequest arequest, long id, string tableName, string pkColumn, object entity)
        {
            var values = entity.GetType().GetProperties()
                .Where(p => !p.Name.StartsWith("__"))
                .ToDictionary(p => p.Name.ToLower(), p => p.GetValue(entity));
            // Overwrites any value the entity itself held for its key column.
            values[pkColumn.ToLower()] = id;
            var options = new EntityOptions
            {
                Id = id,
                IsIdentity = true,
                IsNewEntity = id == 0,
                TableName = tableName,
                PkColumn = pkColumn,
                IsExcludeFromAudit = true
            };
            return _repository.SaveAsync(arequest, options, values);
        }
    }
}
