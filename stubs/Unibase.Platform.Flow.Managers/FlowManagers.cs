// Stand-in for the Bizgaze/Unibase platform: tags and followers of a record (unibase_tags, unibase_entitytags, unibase_followers).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Unibase.Data;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;

namespace Unibase.Platform.Flow.Managers
{
    // What a tag or follower add answers with: the id of the row it made.
    public partial class FlowEntry
    {
        public long Id { get; set; }
    }

    public partial interface ITagManager : IManager
    {
        Task<ActionResponse<FlowEntry>> AddAsync(ActionRequest request);
    }

    public partial interface IFollowerManager : IManager
    {
        Task<ActionResponse<FlowEntry>> AddAsync(ActionRequest request);
    }

    public partial class TagManager : BaseManager, ITagManager
    {
        // Tags the record: the request's parameters name EntityId, Tags (the tag's id) and ActionName. An unknown tag is an error.
        public Task<ActionResponse<FlowEntry>> AddAsync(ActionRequest request)
        {
            var connection = GetConnection(request);
            var tagId = Convert.ToInt64(request.Parameters.GetValueOrDefault("Tags") ?? 0L);
            var exists = Convert.ToInt64(UnibaseData.Scalar(connection, "SELECT count(*) FROM unibase_tags WHERE tagid = @tagid",
                new List<Parameter> { new Parameter("@tagid", tagId) })) > 0;
            if (!exists)
                return Task.FromResult(ActionResponse<FlowEntry>.CreateErrorResponse("404", "Tag " + tagId + " not found"));
            UnibaseData.Execute(connection, "INSERT INTO unibase_entitytags (entityid, tagid, actionname) VALUES (@entityid, @tagid, @actionname)",
                new List<Parameter>
                {
                    new Parameter("@entityid", request.Parameters.GetValueOrDefault("EntityId")),
                    new Parameter("@tagid", tagId),
                    new Parameter("@actionname", request.Parameters.GetValueOrDefault("ActionName"))
                });
            var id = Convert.ToInt64(UnibaseData.Scalar(connection, "SELECT max(entitytagid) FROM unibase_entitytags", null));
            return Task.FromResult(ActionResponse<FlowEntry>.CreateSuccessResponse("Tag added", new FlowEntry { Id = id }));
        }
    }

    public partial class FollowerManager : BaseManager, IFollowerManager
    {
        // Adds a follower of the record: the request's parameters name EntityId, Type, User, IsCentre, IsFollower,
        // IsExternalUser and ActionName. A follower without a user is an error.
        public Task<ActionResponse<FlowEntry>> AddAsync(ActionRequest request)
        {
            var values = request.Parameters;
            var user = Convert.ToString(values.GetValueOrDefault("User"));
            if (string.IsNullOrWhiteSpace(user))
                return Task.FromResult(ActionResponse<FlowEntry>.CreateErrorResponse("400", "A follower needs a user"));
            var connection = GetConnection(request);
            UnibaseData.Execute(connection,
                "INSERT INTO unibase_followers (entityid, type, username, iscentre, isfollower, isexternaluser, actionname) " +
                "VALUES (@entityid, @type, @username, @iscentre, @isfollower, @isexternaluser, @actionname)",
                new List<Parameter>
                {
                    new Parameter("@entityid", values.GetValueOrDefault("EntityId")),
                    new Parameter("@type", values.GetValueOrDefault("Type")),
                    new Parameter("@username", user),
                    new Parameter("@iscentre", values.GetValueOrDefault("IsCentre")),
                    new Parameter("@isfollower", values.GetValueOrDefault("IsFollower")),
                    new Parameter("@isexternaluser", values.GetValueOrDefault("IsExternalUser")),
                    new Parameter("@actionname", values.GetValueOrDefault("ActionName"))
                });
            var id = Convert.ToInt64(UnibaseData.Scalar(connection, "SELECT max(followerid) FROM unibase_followers", null));
            return Task.FromResult(ActionResponse<FlowEntry>.CreateSuccessResponse("Follower added", new FlowEntry { Id = id }));
        }
    }
}
