// Stand-in for the Bizgaze/Unibase platform: a stage as providers read it (its field names, its workflow schedule, its object state).
using Newtonsoft.Json;
using Unibase.Platform.Objects;

namespace Unibase.Platform.Apps.Infos
{
    public partial class Stage
    {
        // The workflow schedule that starts at the stage (unibase_workflowschedules).
        public long WorkflowScheduleId { get; set; }

        [JsonIgnore]
        public string Name => StageName;

        [JsonIgnore]
        public ObjectState ObjectState => new ObjectState(StageId);

        // The columns of a stage schedule.
        public static partial class Fields
        {
            public const string StageScheduleId = "stagescheduleid";
            public const string StageId = "stageid";
            public const string ApprovalState = "approvalstate";
            public const string AssignedUserId = "assigneduserid";
            public const string ScheduleStatus = "schedulestatus";
            public const string FormId = "formid";
            public const string ScheduleTable = "scheduletable";
        }
    }

    // A stage schedule of a record.
    public partial class StageSchedule
    {
        public int ScheduleStatus { get; set; }
        public string Description { get; set; }
        public System.DateTime ModifiedDate { get; set; }
    }

    // What a stage schedule moves to next.
    public partial class NextWorkflowStageInputs
    {
        public short? ApprovalState { get; set; }
        public string Description { get; set; }
        public int ScheduleStatus { get; set; }
        public object StageId { get; set; }
        public Unibase.Platform.Apps.Constants.WorkflowScheduleCategory? WorkflowScheduleCategory { get; set; }
        public object UserId { get; set; }
        public object WorkflowScheduleId { get; set; }
        public object ApprovalWorkflowId { get; set; }
        public object ReferenceScheduleId { get; set; }
        public object FormId { get; set; }
        public object Id { get; set; }
        public int? PostBack { get; set; }
        public short? UIStyle { get; set; }
        public object ApplicantId { get; set; }
        public object AssignedUserId { get; set; }
        public string TableName { get; set; }
        public string FormDataExtension { get; set; }
    }
}
